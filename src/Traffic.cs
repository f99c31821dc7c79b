using UnityEngine;

/// <summary>
/// Spawns traffic bots. Cars measure their distance from CamTrans and ask for a replacement when
/// they are too far away.
/// </summary>
public class Traffic : MonoBehaviour {
	public static Traffic instance;
	public Transform CamTrans;
	public GameObject[] NPCPrefabs;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Spawns a random prefab at a random waypoint (an object tagged "WP"), heading for that waypoint.
	/// </summary>
	public void SpawnRandomNPC()
	{
		GameObject[] wps = GameObject.FindGameObjectsWithTag("WP");
		Transform wp = wps[Random.Range(0, wps.Length)].transform;
		GameObject npc = (GameObject)Instantiate(NPCPrefabs[Random.Range(0, NPCPrefabs.Length)], wp.position, wp.rotation);
		npc.GetComponent<Car>().current_wp = wp;
	}
}

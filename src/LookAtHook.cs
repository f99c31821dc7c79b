/*
 * Keeps the camera aimed at the target plus an offset each frame, with zoom buttons changing the
 * field of view in 10-degree steps.
 */
using UnityEngine;

public class LookAtHook : MonoBehaviour {

	public GameObject target;
	public Vector3 offset;

	float MaxField;
	float MinField;

	Camera cam;

	void Start()
	{
		cam = GetComponent<Camera>();
	}

	public void ZoomIn()
	{
		// Steps down only while above 10 and up only while below 80.
		if (cam.fieldOfView > 10)
		{
			cam.fieldOfView-=10;
		}
	
	}
	public void ZoomOut()
	{
		if (cam.fieldOfView < 80)
		{
			cam.fieldOfView+=10;
		}
	}

	void Update()
	{
		transform.LookAt(target.transform.position + offset);
	}
}

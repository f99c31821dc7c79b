/*
 * Holds the settings for one mission of a bridge. missionType chooses which of the driving,
 * construction or camera flight blocks applies. activateTheseObjects and deactivateTheseObjects
 * list objects for the mission's setup. GoldTime and SilverTime set the medal limits.
 */
using UnityEngine;

public class Mission : MonoBehaviour {


	public enum MissionType {driving,construction,cameraFlight};
	public MissionType missionType;

	[System.Serializable]
	public class DrivingMission
	{
		public GameObject CustomVehicle;
		public Transform[] StartPoints;
		public Transform[] CheckPoints;
		public GameObject Cargo; 
	}
	public DrivingMission drivingMission;
	[System.Serializable]

	public class ConstructionMission
	{
		public Transform CraneSpawnPoint;
		public GameObject[] BridgeParts;
		public Transform PartsSpawnPoint;
		/// <summary>
		/// GameManager multiplies its per-piece reward by this; at 1 a placed piece earns the base
		/// reward.
		/// </summary>
		public int PieceMultiplier = 1;
		public GameObject BargaSGruzom;
		public Transform BargaPosition;
	}
	public ConstructionMission constructionMission;

	[System.Serializable]

	public class CameraFlightMission
	{
		public Transform target;
		public bool ignoreRopesText;
	}
	public CameraFlightMission cameraFlightMission;

	public GameObject[] activateTheseObjects;
	public GameObject[] deactivateTheseObjects;
	public GameObject MissionInfoText;

	/// <summary>
	/// Seconds from level start: GameManager gives gold for a win within GoldTime, silver within
	/// SilverTime and otherwise one medal.
	/// </summary>
	public float GoldTime = 180;
	public float SilverTime = 270;
}

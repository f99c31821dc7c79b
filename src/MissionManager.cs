using UnityEngine;

/// <summary>
/// Picks the stored bridge and mission and sets the level scene up for it. Missions live per
/// bridge, and a bridge's last mission unlocks the next bridge.
/// </summary>
public class MissionManager : MonoBehaviour {

	private static MissionManager _instance;

	public static MissionManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<MissionManager>();
			}
			return _instance;
		}
	}

	[System.Serializable]
	public class Bridge
	{
		public Mission[] Missions;
	}
	public Bridge[] Bridges;
	public GameObject Truck;
	public GameObject Crane;

	public Mission CurrentMission;
	public int BridgeIndex;
	public int MissionIndex;
	public int CurrentMedal;
	public bool LastMission;

	/// <summary>
	/// Runs in Awake, so every other script's Start already sees the mission.
	/// </summary>
	void Awake()
	{
		BridgeIndex = PlayerPrefs.GetInt("BridgeIndex", 0);
		MissionIndex = PlayerPrefs.GetInt("MissionIndex", 0);
		CurrentMission = Bridges[BridgeIndex].Missions[MissionIndex];
		LastMission = MissionIndex == Bridges[BridgeIndex].Missions.Length - 1;
		CurrentMedal = PlayerPrefs.GetInt("Medal_Bridgeid=" + BridgeIndex + "Missionid=" + MissionIndex, 0);

		foreach (GameObject go in CurrentMission.activateTheseObjects)
		{
			go.SetActive(true);
		}
		foreach (GameObject go in CurrentMission.deactivateTheseObjects)
		{
			go.SetActive(false);
		}
		if (CurrentMission.MissionInfoText != null)
		{
			CurrentMission.MissionInfoText.SetActive(true);
		}

		GameManager gm = GameManager.Instance;
		if (CurrentMission.missionType == Mission.MissionType.driving)
		{
			if (CurrentMission.drivingMission.CustomVehicle != null)
			{
				Truck.SetActive(false);
				Truck = CurrentMission.drivingMission.CustomVehicle;
			}
			PlaceAndShow(Truck, CurrentMission.drivingMission.StartPoints[0]);
			Crane.SetActive(false);
			SetGUI(gm, true, false);
		}
		else if (CurrentMission.missionType == Mission.MissionType.construction)
		{
			Truck.SetActive(false);
			PlaceAndShow(Crane, CurrentMission.constructionMission.CraneSpawnPoint);
			SetGUI(gm, false, true);
			PlaceAndShow(CurrentMission.constructionMission.BargaSGruzom, CurrentMission.constructionMission.BargaPosition);
			ConstructionManager.Instance.SetNewPart();
		}
		else
		{
			Truck.SetActive(false);
			Crane.SetActive(false);
			SetGUI(gm, false, false);
			// CameraFinal spins in place, so putting it at the target makes it turn about the target.
			PlaceAndShow(gm.CameraFinal, CurrentMission.cameraFlightMission.target);
		}
	}

	void PlaceAndShow(GameObject go, Transform place)
	{
		go.transform.position = place.position;
		go.transform.rotation = place.rotation;
		go.SetActive(true);
	}

	void SetGUI(GameManager gm, bool truck, bool crane)
	{
		gm.TruckGUI.SetActive(truck);
		gm.TruckArrowGUI.SetActive(truck);
		gm.CraneGUI.SetActive(crane);
	}

	/// <summary>
	/// One more placed piece on this bridge, which the golden bridge menu counts.
	/// </summary>
	public void AddLocalProgress()
	{
		PlayerPrefs.SetInt("progress_bridgeid=" + BridgeIndex, PlayerPrefs.GetInt("progress_bridgeid=" + BridgeIndex, 0) + 1);
	}

	/// <summary>
	/// Stores the next mission, so the next load of the level starts it.
	/// </summary>
	public void NextMission()
	{
		MissionIndex++;
		PlayerPrefs.SetInt("MissionIndex", MissionIndex);
	}

	public bool HaveNextMission()
	{
		return MissionIndex < Bridges[BridgeIndex].Missions.Length;
	}
}

/*
 * Runs one gameplay level: money, the reward for the mission and the win screen. Rewards go
 * through UpdateFinalReward, which adds to both the level total and the running balance. Win
 * either starts the final camera flight for a bridge's last mission or shows the win panel. On
 * that panel it gives a medal by completion time, saves medal and money to PlayerPrefs and moves
 * MissionManager on. A static timer calls GBNHZshow on a fixed interval.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

	private static GameManager _instance;
	[Header("UI Panels")]
	public GameObject WinPanel;
	public GameObject TruckGUI;
	public GameObject TruckArrowGUI;
	public GameObject CraneGUI;
	public GameObject CommonGUI;
	[Header("Common GUI")]
	public Text moneyText;
	[Header("WinPanel")]
	public Text moneyTextReward;
	public Text moneyTextTotal;
	public GameObject[] Medals;
	[Header("Money balance")]
	public int DriveReward = 100;
	public int OnePieceReward = 25;
	public int ConstructingReward;

	public int FinalReward;

	//Money
	private int money;
	[Header("Other")]
	public GameObject CameraFinal;
	private static int ADSCounter;
	
	/// <summary>
	/// Looks up the scene's GameManager on first use and keeps it afterwards.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<GameManager>();
			}
			return _instance;
		}
	}
	public GameObject FlyingTextCraneReward;

	/// <summary>
	/// Clears LastMission before Win runs again 8 seconds later, so that second call takes the
	/// normal win-panel branch instead of flying again.
	/// </summary>
	public void CameraFinalFlight()
	{
		CraneGUI.SetActive(false);
		MissionManager.Instance.Crane.SetActive(false);
		CameraFinal.SetActive(true);
		MissionManager.Instance.LastMission = false;
		Invoke("Win",8);
	}

	public void GiveRewardForPiecePlaced()
	{
		// The piece reward is scaled by the mission's PieceMultiplier; e.g. 25 * 2 = 50 per placed
		// piece.
		UpdateFinalReward(OnePieceReward * MissionManager.Instance.CurrentMission.constructionMission.PieceMultiplier);
		FlyingTextCraneReward.SetActive(true);

		FlyingTextCraneReward.GetComponent<Text>().text = "Placed!";
	}

	/// <summary>
	/// Adds to both FinalReward, shown as this level's reward, and to money, the running balance.
	/// </summary>
	void UpdateFinalReward(int amount)
	{
		FinalReward += amount;
		UpdateMoney(amount);
	}

	public void Win()
	{
		if (MissionManager.Instance.LastMission)
		{
			// Marks the next bridge, BridgeIndex + 1, as owned before the final flight.
			PlayerPrefs.SetInt("BridgeBoughtid=" + (MissionManager.Instance.BridgeIndex+1),1);
			CameraFinalFlight();
		}else
		{
			if (MissionManager.Instance.CurrentMission.missionType == Mission.MissionType.driving)
				UpdateFinalReward(DriveReward);

			if (MissionManager.Instance.CurrentMission.missionType == Mission.MissionType.construction)
			{
				UpdateFinalReward(ConstructingReward);
			}

			TruckGUI.SetActive(false);
			CraneGUI.SetActive(false);
			WinPanel.SetActive(true);

			int medal = 1;

			// Medals come from time since Start: with GoldTime 180 and SilverTime 270, a win after
			// 150 s gives 3, after 200 s gives 2 and after 300 s gives 1.
			if (gameStartTimer + MissionManager.Instance.CurrentMission.GoldTime > Time.time)
			{
				medal = 3;
			}
			else
			if (gameStartTimer + MissionManager.Instance.CurrentMission.SilverTime > Time.time)
			{
				medal = 2;
			}

			// Keeps the better of the stored medal and this run's medal, capped at 4, and uses it
			// as a 1-based index into Medals.
			int BestMedal = Mathf.Min(4,Mathf.Max(MissionManager.Instance.CurrentMedal, medal));

			PlayerPrefs.SetInt("Medal_Bridgeid=" + MissionManager.Instance.BridgeIndex + "Missionid=" + MissionManager.Instance.MissionIndex, BestMedal);

			Medals[BestMedal - 1].SetActive(true);
			moneyTextReward.text = FinalReward.ToString();
			moneyTextTotal.text = money.ToString();
			// Money reaches PlayerPrefs only here; UpdateMoney changes just the field and the
			// text.
			PlayerPrefs.SetInt("money", money);
			MissionManager.Instance.NextMission();

			LANRIDORFlurry.Instance.pSetEventNameKeyVal("Player win", MissionManager.Instance.BridgeIndex.ToString(),
				MissionManager.Instance.MissionIndex.ToString());

		}

	}
		
	/// <summary>
	/// Works on the in-memory balance and refreshes the on-screen text; a negative amount lowers
	/// it.
	/// </summary>
	public void UpdateMoney(int amount)
	{
		money+=amount;
		moneyText.text = money.ToString();
	}

	private float gameStartTimer;

	void Start()
	{
		money = PlayerPrefs.GetInt("money", 0);
		// Adding 0 only refreshes moneyText with the loaded balance.
		UpdateMoney(0);
		gameStartTimer = Time.time;
	}

	/// <summary>
	/// Static, so the count carries over scene loads instead of restarting with each level.
	/// </summary>
	static float ADS_Timer = 0;

	void Update()
	{
		ADS_Timer+=Time.deltaTime;
		// The threshold is 62.5 * 2.40 = 150 seconds of scaled time.
		if (ADS_Timer > 62.5f * 2.40f)
		{
			GBNHZshow.Instance.ShowNow();
			ADS_Timer = 0;
		}
	}

	public void BTN_CloseLevel()
	{
		SetTimeScale(1);
		SceneManager.LoadScene(0);
	}

	public void SetTimeScale(float amount)
	{
		Time.timeScale = amount;
		// Volume follows time scale clamped to 0..1, so pausing with 0 also mutes audio.
		AudioListener.volume = Mathf.Clamp(amount,0,1);
	}

	public void BTN_Restart()
	{
		LANRIDORFlurry.Instance.pSetEventNameKeyVal("Replay", MissionManager.Instance.BridgeIndex.ToString(),
			MissionManager.Instance.MissionIndex.ToString());

		SetTimeScale(1);
		SceneManager.LoadScene(1);
	}

	public void BTN_NextLevel()
	{
		if (MissionManager.Instance.HaveNextMission())
		{
			SceneManager.LoadScene(1);
		}else
		{
			SceneManager.LoadScene(0);
		}
	}

	public void BTN_ContinueFromWatchinPylon()
	{
		MissionManager.Instance.NextMission();
	}

	public void BTN_BackToMenu()
	{
		SceneManager.LoadScene(0);
	}

	public void PauseADS()
	{ADSCounter++;
		// Calls ShowNow on every third call; the static counter carries over scene loads.
		if (ADSCounter%3 == 0)
		{
			GBNHZshow.Instance.ShowNow();
		}
	}
}

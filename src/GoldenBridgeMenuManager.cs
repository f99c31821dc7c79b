/*
 * Drives the bridge selection menu. Start sums the saved progress of three bridges into one
 * percentage and bar. A bridge click saves BridgeIndex and loads scene 1 after a short delay,
 * calling GBNHZshow first on every start but the first in the session.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GoldenBridgeMenuManager : MonoBehaviour {

	public Image[] bridgePictures;
	public bool[] canContinueConstructing;

	[Header("Progress Bar")]
	public Text progressText;
	public Image progressBar;

	int progressTotal;
	int progress;
	/// <summary>
	/// Per bridge index; if any bridge's saved progress is below its value here, ropesAreOn becomes
	/// false.
	/// </summary>
	int[] progressForRope = new int[3]{12,0,3};
	int[] maxProgress = new int[3]{17,9,11};
	bool ropesAreOn = true;

	public RectTransform Arrow;

	static bool firstRun = true;

	int SelectedBridge = 0;
	public GameObject LoadingPanel;

	void Start()
	{
		for (int i = 0; i < progressForRope.Length; i++)
		{
			progress = PlayerPrefs.GetInt("progress_bridgeid="+i);
			progressTotal += progress;
			if (progress < progressForRope[i])
			{
				ropesAreOn = false;
			}
		}

		// The maximum is 17 + 9 + 11 = 37; e.g. a total of 20 shows (int)(2000 / 37) = 54% and a
		// fill of about 0.54.
		progressText.text = "Progress: " + ((int)((progressTotal * 100f) / (maxProgress[0]+maxProgress[1]+maxProgress[2]))).ToString() + "%";
		progressBar.fillAmount = (float)progressTotal / (maxProgress[0]+maxProgress[1]+maxProgress[2]);

	}

	public void BTN_ClickBridge(int index)
	{
		SelectedBridge = index;
		Arrow.position = bridgePictures[index].transform.position;
		BTN_ClickStart();
	}

	public void BTN_ClickStart()
	{
		LANRIDORFlurry.Instance.pSetEventNameKeyVal("Player tap start (bridge part, mission id)", SelectedBridge.ToString()  ,PlayerPrefs.GetInt("progress_bridgeid="+SelectedBridge).ToString());
		PlayerPrefs.SetInt("BridgeIndex", SelectedBridge);
		LoadingPanel.SetActive(true);

		// Invoke delays run on scaled time, so with timeScale at 1 the 0.1 s and 0.3 s calls fire
		// on time.
		Time.timeScale = 1f;
		// firstRun is static, so this is skipped only on the first start since the application
		// launched.
		if (!firstRun)
		Invoke("ShowADS",0.1f);
		firstRun = false;

		Time.timeScale = 1f;
		Invoke("StartGame",0.3f);
	}

	void ShowADS()
	{
		GBNHZshow.Instance.ShowNow();
	}

	void StartGame()
	{
		SceneManager.LoadScene(1);
	}
}

/*
 * Runs the main menu: money, vehicle upgrades, colors, bridge map and medals, all read from and
 * written to PlayerPrefs. Start sets defaults on the first run, loads medals and then runs
 * UpdateEverything. Every button that changes saved data ends by running UpdateEverything or
 * UpdateVehiclesColor, so the UI matches the stored values. The money field mirrors the saved
 * balance and is refreshed first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour {
	#region Singleton
	private static MenuManager _instance;

	public static MenuManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<MenuManager>();
			}
			return _instance;
		}
	}
	#endregion

	[Header("Universal stuff")]
	public Text MoneyText;
	private int money;
	[Header("Vehicles Shop")]
	public Image[] Bars;
	public GameObject[] ButtonBuyUpgrades;
	public GameObject[] UpgradeCostIcon;
	public Text[] UpgradeCostText;
	/// <summary>
	/// There are 8 levels per upgrade bar, and level n costs UpgradeCosts[n]. Level 0 costs 150 and
	/// level 7 costs 1650.
	/// </summary>
	private int BarsTotal = 8;
	/// <summary>
	/// Static, so purchases counted toward the every-third GBNHZshow call carry over scene loads.
	/// </summary>
	private static int UpgradeCounter;
	[Header("____________")]
	public GameObject[] ButtonBuyColor;
	/// <summary>
	/// One mark per vehicle; each is placed among ButtonBuyColor entries laid out four per vehicle.
	/// </summary>
	public RectTransform[] ColorMarks;//across cars
	const int ColorCost = 750;
	[Header("Map")]
	int[] UpgradeCosts = new int[9]{150,250,350,500,700,950,1250,1650,2100};
	/// <summary>
	/// Indexed by bridge; bridge 0 costs nothing and is marked owned by FirstRun.
	/// </summary>
	int[] BridgeCosts = new int[9]{0,500,600,700,800,850,900,950,1000};
	public BridgeSprites[] bridgeSprites;
	public Image[] BridgeMedals;
	[Header("Medals")]
	public Medals[] medals;
	public Sprite[] medalSprites;
	[System.Serializable]
	public class Medals
	{
		public int[] MedalsInMission;
	}
	[Header("Level Panels")]
	public GameObject MapPanel;
	public GameObject[] LevelPanels;
	public GameObject MoneyPanel;
	public int ADSReward = 300;

	/// <summary>
	/// Only when the "FirstRun" key is absent: owns bridge 0 and selects it.
	/// </summary>
	private void FirstRun()
	{
		if (!PlayerPrefs.HasKey("FirstRun"))
		{
			PlayerPrefs.SetInt("FirstRun",1);
			PlayerPrefs.SetInt("BridgeBoughtid=0",1);
			PlayerPrefs.SetInt("BridgeIndex",0);
		}
	}

	void Start()
	{
		Time.timeScale = 1;
		FirstRun();
		FillMedalsArray();
		UpdateEverything();
	}
		
	void UpdateEverything()
	{
		// Money is refreshed first because the shop and map compare their prices against the money
		// field.
		UpdateMoney(0);
		UpdateVehiclesShop();
		UpdateVehiclesColor();
		UpdateMap();
	}

	void UpdateVehiclesShop()
	{
		for (int i = 0; i < Bars.Length; i++)
		{
			int upgradeID = PlayerPrefs.GetInt("upgradeid="+i,0);
			// Fill is level / 8; e.g. level 3 fills 0.375 and shows the price UpgradeCosts[3] =
			// 500.
			Bars[i].fillAmount = (float)upgradeID / BarsTotal;

			if (upgradeID < BarsTotal)
			{
				UpgradeCostText[i].text = UpgradeCosts[upgradeID].ToString();
				if (money < UpgradeCosts[upgradeID])
				{
					ButtonBuyUpgrades[i].SetActive(false);
				}else
				{
					ButtonBuyUpgrades[i].SetActive(true);
				}
			}else
			{
				ButtonBuyUpgrades[i].SetActive(false);
				UpgradeCostIcon[i].SetActive(false);
			}
		}
	}
	void UpdateVehiclesColor()
	{
		for (int i = 0; i < ButtonBuyColor.Length; i++)
		{
			if (PlayerPrefs.HasKey("ColorBought_id="+i))
			{
				ButtonBuyColor[i].SetActive(false);
			}
		}

		for (int i = 0; i < ColorMarks.Length; i++)
		{
			// Vehicle i's mark moves under the button at i * 4 + chosen color; e.g. vehicle 1 with
			// color 2 uses button 6.
			ColorMarks[i].SetParent(ButtonBuyColor[i * 4 + PlayerPrefs.GetInt("selectedcolor_vehicle_id="+i,0)].GetComponent<RectTransform>().parent);
			ColorMarks[i].anchoredPosition = Vector3.zero;
		}

		// Every ColorizeVehicle in the scene reapplies its colors after a selection changes.
		ColorizeVehicle[] Vehicles = FindObjectsOfType<ColorizeVehicle>();
		foreach(ColorizeVehicle Vehicle in Vehicles){
			Vehicle.SetColors();
		}
	}

	void UpdateMap()
	{
		for (int i = 0; i < bridgeSprites.Length; i++)
		{
			// Unowned bridges show whether money covers their cost; owned ones show whether they
			// are the selected BridgeIndex.
			if (PlayerPrefs.GetInt("BridgeBoughtid="+i,0) == 0)
			{
				if (money >= BridgeCosts[i])
				{
					bridgeSprites[i].SetStatus(BridgeSprites.BridgeStatus.CanBuy);
				}else
				{
					bridgeSprites[i].SetStatus(BridgeSprites.BridgeStatus.CantBuy);
				}
			}else
			{
				if (PlayerPrefs.GetInt("BridgeIndex",0) == i)
				{
					bridgeSprites[i].SetStatus(BridgeSprites.BridgeStatus.Chosen);
				}else
				{
					bridgeSprites[i].SetStatus(BridgeSprites.BridgeStatus.Available);
				}

			}

		}
	}

	void UpdateMoney(int amount)
	{
		money = PlayerPrefs.GetInt("money",0);
		money += amount;
		MoneyText.text = money.ToString();
		PlayerPrefs.SetInt("money",money);
	}

	void FillMedalsArray()
	{
		int minMedal = 0;
		for (int i = 0; i < medals.Length; i++)
		{
			for (int j = 0; j < medals[i].MedalsInMission.Length; j++)
			{
				medals[i].MedalsInMission[j] = PlayerPrefs.GetInt("Medal_Bridgeid=" + i + "Missionid=" + j, 0);
			}
			// A bridge's medal is its lowest mission medal; e.g. {3, 2, 3} gives 2 and
			// medalSprites[1], and any 0 hides it.
			minMedal = Mathf.Min(medals[i].MedalsInMission);

			if (minMedal > 0)
			{
				BridgeMedals[i].gameObject.SetActive(true);
				BridgeMedals[i].sprite = medalSprites[minMedal - 1];
			}else
			{
				BridgeMedals[i].gameObject.SetActive(false);
			}
					
		}
	}

	public void GiveStandartReward()
	{
	    LANRIDORFlurry.Instance.pSetEventStr("Gold Earned");
		UpdateMoney(ADSReward);
		UpdateEverything();
	}

	public void BTN_TryToBuyUpgrade(int id)
	{
		int upgradeID = PlayerPrefs.GetInt("upgradeid="+id,0);
		LANRIDORFlurry.Instance.pSetEventKeyVal("Tap buy upgrade", id.ToString());
		// Buying needs money at least equal to the price of the current level; the level then
		// rises by one and the price is subtracted.
		if (money >= UpgradeCosts[upgradeID])
		{
			UpgradeCounter++;
			if (UpgradeCounter % 3 == 0)
			{
				GBNHZshow.Instance.ShowNow();
			}
			LANRIDORFlurry.Instance.pSetEventKeyVal("Upgrade purchased", id.ToString());
			PlayerPrefs.SetInt("upgradeid="+id,upgradeID+1);
			UpdateMoney(-UpgradeCosts[upgradeID]);
		}

		UpdateEverything();
	}

	public void BTN_TryToBuyBridge(int id)
	{
		// Only an owned bridge is selected here; buying is not done by this method.
		if (PlayerPrefs.HasKey("BridgeBoughtid="+id))
		{
			PlayerPrefs.SetInt("BridgeIndex",id);
			// Opens the level panel for the bridge index saved on the line above.
			BTN_ToTheLevelSelect();
			MapPanel.SetActive(false);
		}
		UpdateEverything();
	}

	public void BTN_ToTheLevelSelect()
	{
		int id = PlayerPrefs.GetInt("BridgeIndex",0);
		MoneyPanel.SetActive(false);
		LevelPanels[id].SetActive(true);

	}

	public void BTN_SelectLevel(int id)
	{
		// Scene 1 reads this together with the saved BridgeIndex.
		PlayerPrefs.SetInt("MissionIndex", id);
		LANRIDORFlurry.Instance.pSetEventNameKeyVal("Start level MM", PlayerPrefs.GetInt("BridgeIndex").ToString(), id.ToString());
		SceneManager.LoadScene(1);
	}

	//Changing colors of vehicles (UI)
	public void BTN_ColorizeWhite(Image img)
	{
		img.color = Color.white;
	}
	public void BTN_ColorizeGrey(Image img)
	{
		img.color = Color.grey;
	}

	//Shop Colors
	public void BTN_BuyColor(int index)
	{
		if (money >= ColorCost)
		{
			UpdateMoney(-ColorCost);
			PlayerPrefs.SetInt("ColorBought_id="+index,1);
			GBNHZshow.Instance.ShowNow();
		}

		UpdateVehiclesColor();
	}

	public void BTN_SelectColor(int index)
	{
		// Buttons are laid out four colors per vehicle; e.g. index 6 selects color 2 of vehicle 1.
		int vehicle = index / 4;
		PlayerPrefs.SetInt("selectedcolor_vehicle_id="+vehicle,index%4);
		UpdateVehiclesColor();
	}
}

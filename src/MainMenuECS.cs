/*
 * Runs a vehicle color shop backed by PlayerPrefs. Ownership is stored per vehicle and color under
 * "colorbought_vehicle_id=…_color_id=…" and the chosen color per vehicle under
 * "selectedcolor_vehicle_id=…". Every change ends in UpdateShop, which shows only the current
 * vehicle with its chosen material and sets lock icons, the selection frame and the money text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuECS : MonoBehaviour {

	[System.Serializable]
	public class Vehicle
	{
		public string Name;
		public GameObject model;
		public Renderer rend;
		public int MaterialIndex ;
		public Material[] availableMaterials;
		public Color[] colors;
	}


	//Vehicles
	public GameObject ButtonPreviousVehicle;
	public GameObject ButtonNextVehicle;
	public Text MoneyText;
	public Image[] ButtonColor;
	public GameObject[] ColorLocks;
	public GameObject RamkaSelectedColor;

	/// <summary>
	/// Price of one color, taken from the saved money.
	/// </summary>
	const int ColorCost = 300;

	//Levels
	int LastOpenLevel;
	public GameObject ButtonBuyLevel;


	public int CurrentVehicle;
	public Vehicle[] Vehicles;

	void Start()
	{
		// A missing "money" key counts as a first run, and color 0 of every vehicle is then marked
		// as bought.
		if (!PlayerPrefs.HasKey("money"))
		{
			for (int i = 0; i < Vehicles.Length; i++)
			{
				PlayerPrefs.SetInt("colorbought_vehicle_id="+i +"_color_id="+0,1);
			}
		}

		UpdateShop();
	}

	void Update()
	{
		// Delete wipes all saved data; P adds 1000 money.
		if (Input.GetKeyDown(KeyCode.Delete))
		{
			PlayerPrefs.DeleteAll();
			Debug.Log("Delete player prefs");
		}
		if (Input.GetKeyDown(KeyCode.P))
		{
			UpdateMoney(1000);
			Debug.Log("Progress="+PlayerPrefs.GetInt("progress"));
		}
	}

	public void BTN_ChangeVehicle(int delta)
	{
		// Clamped, so pressing past either end stays on the first or last vehicle.
		CurrentVehicle = Mathf.Clamp(CurrentVehicle + delta,0,Vehicles.Length-1);
		UpdateShop();
	}

	public void BTN_BuyOrSelectColor(int index)
	{
		string ID = "colorbought_vehicle_id="+CurrentVehicle +"_color_id="+index;
		// An owned color is selected; an unowned one is bought if money allows but is not selected
		// until pressed again.
		if (PlayerPrefs.GetInt(ID) == 1)
		{
			PlayerPrefs.SetInt("selectedcolor_vehicle_id=" +CurrentVehicle,index);
		}else
		{
			int moneyHolder = PlayerPrefs.GetInt("money");
			if (moneyHolder >= ColorCost)
			{
				UpdateMoney(-ColorCost);
				PlayerPrefs.SetInt(ID,1);
			}
		}

		UpdateShop();
	}

	void UpdateShop()
	{
		if (CurrentVehicle == 0)
		{
			ButtonPreviousVehicle.SetActive(false);
			ButtonNextVehicle.SetActive(Vehicles.Length > 1);
		}else
		{
			ButtonPreviousVehicle.SetActive(true);
			if (CurrentVehicle == Vehicles.Length-1)
			{
				ButtonNextVehicle.SetActive(false);
			}else
			{
				ButtonNextVehicle.SetActive(true);
			}
		}

		for (int i = 0; i < Vehicles.Length; i++)
		{

			if (i == CurrentVehicle)
			{
				Vehicles[i].model.SetActive(true);

				// Copies the renderer's materials and swaps only the MaterialIndex slot for the
				// selected color, which defaults to 0 when none is saved.
				Material[] mats = new Material[Vehicles[i].rend.materials.Length];
				for (int j = 0; j < mats.Length; j++)
				{
					if (j == Vehicles[i].MaterialIndex)
					{
						mats[j] = Vehicles[i].availableMaterials[PlayerPrefs.GetInt("selectedcolor_vehicle_id=" + CurrentVehicle)];
					}else
					{
						mats[j] = Vehicles[i].rend.materials[j];
					}
				}
				Vehicles[i].rend.sharedMaterials = mats;
			}else
			Vehicles[i].model.SetActive(false);
		}

		// ButtonColor and each vehicle's colors are read at the same index, so they need at least
		// as many entries as ColorLocks.
		for (int i = 0; i < ColorLocks.Length; i++)
		{
			string ID = "colorbought_vehicle_id="+CurrentVehicle +"_color_id="+i;

			if (PlayerPrefs.GetInt(ID) == 1)
			{
				ColorLocks [i].SetActive (false);
			}else
			{
				ColorLocks[i].SetActive(true);
			}

				ButtonColor [i].color = Vehicles[CurrentVehicle].colors[i];
		}

		int colorSelect = PlayerPrefs.GetInt("selectedcolor_vehicle_id="+CurrentVehicle);
		// Moves the selection frame onto the lock icon of the selected color.
		RamkaSelectedColor.transform.position = ColorLocks[colorSelect].transform.position;

		UpdateMoney();
	}

	public void UpdateMoney()
	{
		UpdateMoney(0);
	}

	/// <summary>
	/// Reads, changes and writes the saved balance at once, so it stays in PlayerPrefs even if the
	/// scene is left.
	/// </summary>
	public void UpdateMoney(int MoneyAmount)
	{
		int money = PlayerPrefs.GetInt("money");
		money += MoneyAmount;
		PlayerPrefs.SetInt("money",money);
		MoneyText.text = money.ToString();

	}
}

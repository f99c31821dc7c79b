using UnityEngine;

/// <summary>
/// Shows a menu vehicle in its selected colour.
/// </summary>
public class ColorizeVehicle : MonoBehaviour {
	public int VehicleID;
	public Renderer rend;
	public int MaterialIndex;
	public Material[] availableMaterials;

	/// <summary>
	/// Swaps only the MaterialIndex slot for the selected colour, which defaults to 0.
	/// </summary>
	public void SetColors()
	{
		Material[] mats = rend.materials;
		mats[MaterialIndex] = availableMaterials[PlayerPrefs.GetInt("selectedcolor_vehicle_id=" + VehicleID, 0)];
		rend.materials = mats;
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bridge on the menu map. sprites holds one sprite per status, in BridgeStatus order.
/// </summary>
public class BridgeSprites : MonoBehaviour {
	public enum BridgeStatus
	{
		CanBuy,
		CantBuy,
		Chosen,
		Available
	}
	public Image image;
	public Sprite[] sprites;

	public void SetStatus(BridgeStatus status)
	{
		image.sprite = sprites[(int)status];
	}
}

/*
 * Places two UI markers from the truck's and the red flag's world x and z through a linear map
 * (kx, ky scale; dx, dy offset), first in Start and then every frame, and turns the green marker
 * with the truck's heading.
 */
using UnityEngine;

public class CanvasMap : MonoBehaviour {
    public RectTransform Map;
    float MapSize;
    public RectTransform GreenFlagPoint;
    public RectTransform RedFlagPoint;
    int i;
    public float dx;
    public float dy;
    public float kx;
    public float ky;
    public GameObject GreenFlag;
    public GameObject RedFlag;
	// Use this for initialization
	void Start () {
        GreenFlag = MissionManager.Instance.Truck;
        MapSize = Map.sizeDelta.x;
        // Example: with kx 0.5 and dx 10, a truck at world x 40 lands at anchored x 30.
        GreenFlagPoint.anchoredPosition = new Vector2(kx * GreenFlag.transform.position.x + dx, ky * GreenFlag.transform.position.z + dy);
        RedFlagPoint.anchoredPosition = new Vector2(kx * RedFlag.transform.position.x + dx, ky * RedFlag.transform.position.z + dy);
    }
	
	// Update is called once per frame
	void Update () {
        GreenFlagPoint.anchoredPosition = new Vector2(kx * GreenFlag.transform.position.x + dx, ky * GreenFlag.transform.position.z + dy);
        RedFlagPoint.anchoredPosition = new Vector2(kx * RedFlag.transform.position.x + dx, ky * RedFlag.transform.position.z + dy);
        // Example: a truck yaw of 90 degrees gives the marker a z rotation of -90.
        GreenFlagPoint.transform.eulerAngles = new Vector3(0f, 0f, -GreenFlag.transform.eulerAngles.y);
	}
}

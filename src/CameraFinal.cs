using UnityEngine;

public class CameraFinal : MonoBehaviour {
    public Transform[] BridgeCameraPoints;
    public float RotationSpeed = 60f;
    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        // Spins about world up at RotationSpeed degrees per second, whatever the object's own
        // tilt.
        transform.Rotate(Vector3.up * RotationSpeed * Time.deltaTime, Space.World);
	}
}

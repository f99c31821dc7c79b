/*
 * Each late frame, eases the camera toward a point 9 units above the current red part, swaying on
 * two sine waves, then faces that part.
 */
using UnityEngine;

public class CameraAroundRedPart : MonoBehaviour
{
    Transform Target;
	// Use this for initialization
	void Start () {
	}

    void LateUpdate()
    {
        Target = ConstructionManager.Instance.redPart.transform;
        transform.position = Vector3.Lerp(transform.position, Target.position + Vector3.up * 9f + Vector3.forward * Mathf.Sin(Time.time) * 20f + Vector3.right * Mathf.Sin(Time.time * 0.9f) * 20f, Time.deltaTime);
        transform.LookAt(Target);
    }
}

/*
 * Drives a truck crane from cross-platform input axes: the body turns, the jib base pitches, the
 * hook rises and falls, and the jib telescopes. Each motion re-derives a 0–1 fraction from the
 * current pose between two dummy transforms and nudges it. A lazily found singleton hands other
 * scripts the hook, grab point, sounds and MoveHookAwayFromEarth.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class CarCraneControls : MonoBehaviour {
    private static CarCraneControls _instance;
    /// <summary>
    /// Finds the first instance in the scene on first access and caches it; yields null if none
    /// exists.
    /// </summary>
    public static CarCraneControls Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<CarCraneControls>();
            }
            return _instance;
        }
    }
    public Transform HookBase;
    public Transform Hook;
    public Transform HookGrabPoint;
    public Transform DummyJibBase;
    public Transform[] JibParts;
    public Transform DummyHookHigh;
    public Transform DummyHookLow;
    public Transform DummyJibBaseRotationHigh;
    public Transform DummyJibBaseRotationLow;
    public Transform DummyJibFar;
    public Transform DummyJibClose;

    float HookBaseSpeed = 0.1f;
    float HookSpeed = 0.1f;
    float CraneBaseRotatingSpeed = 15f;
    float JibExtendSpeed = 0.2f;
    
    float InverseLerpHookBase;    
    float InverseLerpHook;
    float InverseLerpJib;
    public LayerMask OnlyTerrainLayer;
    /// <summary>
    /// Static, so the camera choice survives scene reloads; Start decrements it so the
    /// BTN_ChangeCamera call there restores the same mount.
    /// </summary>
    static int CameraIndex = 0;

    public Transform CraneCamera;
    public Transform[] CraneCameraPlaces;

    public AudioSource cargosSounds;
    public AudioClip cargoGrabed;
    public AudioClip cargoPlaced;

    float ParameterMultiplier = 1f;

    void Start()
    {
        CameraIndex--;
        BTN_ChangeCamera();

        // Upgrade level 0 gives 0.6 and each level adds 0.1, so level 4 restores the base speeds
        // exactly.
        ParameterMultiplier = 0.6f + 0.1f * PlayerPrefs.GetInt("upgradeid=" + "0", 0);
        CraneBaseRotatingSpeed *= ParameterMultiplier;
        HookBaseSpeed *= ParameterMultiplier;
        HookSpeed *= ParameterMultiplier;
        JibExtendSpeed *= ParameterMultiplier;
    }

    public void BTN_ChangeCamera()
    {
        CameraIndex++;
        // Wraps to the first mount past the end; parenting the camera makes it follow that mount
        // as the crane moves.
        if (CameraIndex >= CraneCameraPlaces.Length)
        {
            CameraIndex = 0;
        }
        CraneCamera.position = CraneCameraPlaces[CameraIndex].position;
        CraneCamera.rotation = CraneCameraPlaces[CameraIndex].rotation;
        CraneCamera.SetParent(CraneCameraPlaces[CameraIndex]);
    }

    public void MoveHookAwayFromEarth(float amount)
    {
        Hook.transform.Translate(Vector3.up * amount * Time.deltaTime, Space.World);
        // Lowers the jib-base fraction by amount × deltaTime × 0.03, pulling it toward the high
        // pose, using the fraction cached by the last FixedUpdate.
        DummyJibBase.rotation = Quaternion.Slerp(DummyJibBaseRotationHigh.rotation, DummyJibBaseRotationLow.rotation, InverseLerpHookBase - amount * Time.deltaTime * 0.03f);
        Debug.Log("Up!");
    }
    RaycastHit hit;
    Ray ray;
    void HookRaycastToTheEarth()
    {
        ray = new Ray(HookBase.transform.position, Vector3.down);
        if (Physics.Raycast(ray, out hit, 200f, OnlyTerrainLayer))
        {
            // Only lifts the hook when it is below the terrain hit under the hook base, setting it
            // 0.1 above the ground.
            if (hit.point.y > Hook.transform.position.y)
            {
                Hook.transform.position = hit.point + Vector3.up * 0.1f;
            }
        }
    }

    //1 is updating inputs, parameterization and movement
    //2 is check on the earth!
    void FixedUpdate(){
        transform.Rotate(Vector3.up * CrossPlatformInputManager.GetAxis("Horizontal") * Time.deltaTime * CraneBaseRotatingSpeed, Space.World);

        // InverseLerp clamps to 0–1, so the Slerp below cannot take the jib past its high or low
        // dummy.
        InverseLerpHookBase = Mathf.InverseLerp(DummyJibBaseRotationHigh.localEulerAngles.x, DummyJibBaseRotationLow.localEulerAngles.x, DummyJibBase.localEulerAngles.x);
        
        DummyJibBase.rotation = Quaternion.Slerp(DummyJibBaseRotationHigh.rotation, DummyJibBaseRotationLow.rotation, InverseLerpHookBase + (-CrossPlatformInputManager.GetAxis("Vertical") * Time.deltaTime * HookBaseSpeed));

        InverseLerpHook = Mathf.InverseLerp(DummyHookHigh.position.y, DummyHookLow.position.y, Hook.position.y);

        Hook.position = Vector3.Lerp (DummyHookHigh.position, DummyHookLow.position, InverseLerpHook + (-CrossPlatformInputManager.GetAxis ("Vertical2") * Time.deltaTime * HookSpeed));

        InverseLerpJib = Mathf.InverseLerp(DummyJibClose.localPosition.z, DummyJibFar.localPosition.z, JibParts[0].localPosition.z);

        JibParts[0].localPosition = Vector3.Lerp(DummyJibClose.localPosition, DummyJibFar.localPosition, InverseLerpJib + CrossPlatformInputManager.GetAxis("Horizontal2") * Time.deltaTime * JibExtendSpeed);
        JibParts[1].localPosition = JibParts[0].localPosition;
        JibParts[2].localPosition = JibParts[0].localPosition;

        HookRaycastToTheEarth();
    }
}

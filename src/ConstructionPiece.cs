/*
 * Moves one bridge piece through a small state machine. It lies on the ground until the hook's
 * trigger touches it, then glides onto the hook and is parented to it. It rides there until it
 * touches its red twin, then unparents and eases into its final pose. There it shows the placed
 * twin and reports to the construction manager. Trigger contacts with Terrain-tagged colliders are
 * counted to push the piece or the hook upward while touching ground.
 */
using UnityEngine;

public class ConstructionPiece : MonoBehaviour {
    public enum Status
    {
        LayOnTheGround,
        MovingToGrabHook,
        OnTheHook,
        MovingToThePlace,
        Placed
    }
    public Status status = Status.LayOnTheGround;
    Transform hook;
    Transform hookGrabPoint;
    public Transform MyPlace;
    public GameObject MyRedTwin;
    public GameObject MyPlacedTwin;
    const float posLimit = 0.5f;
    /// <summary>
    /// Threshold on Quaternion.Dot; 0.97 accepts roughly a 28 degree gap, since the dot equals
    /// cos(angle/2).
    /// </summary>
    const float rotLimit = 0.97f;
    /// <summary>
    /// Counts down during placement so a piece whose rotation never meets rotLimit still completes
    /// after 5 seconds once close enough.
    /// </summary>
    float QuaternionFixTimer = 5f;
    float dt;
    Quaternion hookRotat;
    void Start(){
    }

    public void SetStartingParameters(GameObject RedTwin, GameObject PlacedTwin)
    {
        status = Status.LayOnTheGround;
        MyRedTwin = RedTwin;
        MyPlacedTwin = PlacedTwin;
        MyPlace = MyPlacedTwin.transform;

        hook = CarCraneControls.Instance.Hook;
        hookGrabPoint = CarCraneControls.Instance.HookGrabPoint;

        SetHookGrabPoint();
        enabled = true;
    }

    int CollisionsCounter = 0;

    void OnTriggerEnter(Collider other){
        if (status == Status.LayOnTheGround && other.transform == hook)
        {
            // Restores the hook rotation recorded in SetHookGrabPoint before the grab starts.
            hook.rotation = hookRotat;
            ConstructionManager.Instance.PiecePointer.gameObject.SetActive(false);
            CarCraneControls.Instance.cargosSounds.PlayOneShot(CarCraneControls.Instance.cargoGrabed);
            status = Status.MovingToGrabHook;
        }

        if (status == Status.OnTheHook && other.gameObject == MyRedTwin)
        {
            transform.parent = null;
            status = Status.MovingToThePlace;
        }
        if (other.CompareTag("Terrain"))
        {
            CollisionsCounter++;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Terrain"))
        {
            CollisionsCounter--;
        }
    }

    void SetHookGrabPoint()
    {
        Renderer rend = GetComponent<Renderer>();
        Vector3 partPoint = rend.bounds.center + rend.bounds.extents.y * Vector3.up;
        // Offsets by the vector from the piece's top-centre to its pivot and one unit lower, so
        // once the pivot reaches this point the piece's top sits one unit below the hook.
        hookGrabPoint.position = hook.position + (transform.position - partPoint) - Vector3.up * 1f;
        hookRotat = hook.rotation;
    }

    void LateUpdate(){
        switch (status)
        {
            case Status.MovingToGrabHook:
                // Caps the step at 0.1 s so a long frame cannot overshoot; each frame covers 5·dt
                // of the remaining gap, half at dt 0.1.
                dt = Mathf.Min( 0.1f,Time.deltaTime);
                transform.position = Vector3.Lerp(transform.position, hookGrabPoint.position, dt * 5f);
                // posLimit is compared with a squared distance, so the snap happens within about
                // 0.71 units.
                if ((transform.position - hookGrabPoint.position).sqrMagnitude < posLimit)
                {
                    transform.position = hookGrabPoint.position;
                    transform.SetParent(hook.transform);
                    hook.transform.position += Vector3.up;
                    status = Status.OnTheHook;
                }
                if (CollisionsCounter > 0)
                {
                    transform.position += Vector3.up * Time.deltaTime;
                    Debug.Log("I like to move it move it");
                }
                //cool animation to grab
                break;
            case Status.MovingToThePlace:
                dt = Mathf.Min(0.1f, Time.deltaTime);
                transform.position = Vector3.Lerp(transform.position, MyPlace.position, dt * 3f);
                transform.rotation = Quaternion.Slerp(transform.rotation, MyPlace.rotation, dt * 3f);
                QuaternionFixTimer -= Time.deltaTime;
                if (Quaternion.Dot(transform.rotation, MyPlace.rotation) > rotLimit || QuaternionFixTimer < 0f)
                {
                    if ((transform.position - MyPlace.position).sqrMagnitude < posLimit)
                    {
                        Destroy(MyRedTwin);
                        MyPlacedTwin.SetActive(true);
                        status = Status.Placed;
                        CarCraneControls.Instance.cargosSounds.PlayOneShot(CarCraneControls.Instance.cargoPlaced);
                        ConstructionManager.Instance.PiecePlaced();//SET NEW PART
                        gameObject.SetActive(false);
                    }
                }
                //cool animation
                break;
            case Status.OnTheHook:
                if(CollisionsCounter > 0){
                    // Lifting the hook while the carried piece touches terrain keeps the cargo off
                    // the ground.
                    CarCraneControls.Instance.MoveHookAwayFromEarth(25f);
                }
                break;
            case Status.Placed:
                this.enabled = false;
                break;
            default:
            break;
        }
    }
}

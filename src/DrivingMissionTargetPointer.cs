/*
 * Moves a pointer through the driving mission's checkpoints as the truck reaches each one. Within
 * range, the pointer jumps to the next checkpoint, showing the fader if the mission has cargo.
 * Past the final one the truck is frozen and either wins at once or, with NeedWinCycle, is eased
 * onto the last checkpoint for five seconds before winning.
 */
using UnityEngine;

public class DrivingMissionTargetPointer : MonoBehaviour {
    Transform Truck;
    Transform tr;
    /// <summary>
    /// Compared with a squared distance, so the default 15 means about 3.9 units.
    /// </summary>
    public float DistLimit = 15f;
    Transform TargetCube;
    public bool NeedWinCycle;
    bool WinCycleIsStarted;
    float DelayedWin = 5f;

    int CurrentCheckPoint = 0;

    public GameObject Fader;
	// Use this for initialization
	void Start () {
        tr = transform;
        Truck = MissionManager.Instance.Truck.transform;
        if(MissionManager.Instance.CurrentMission.missionType == Mission.MissionType.driving){
            TargetCube = MissionManager.Instance.CurrentMission.drivingMission.CheckPoints[MissionManager.Instance.CurrentMission.drivingMission.CheckPoints.Length - 1];
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (WinCycleIsStarted)
        {
            Truck.position = Vector3.Lerp(Truck.position, TargetCube.position, Time.deltaTime);
            Truck.rotation = Quaternion.Slerp(Truck.rotation, TargetCube.rotation, Time.deltaTime);
            DelayedWin -= Time.deltaTime;
            if (DelayedWin <= 0f)
            {
                GameManager.Instance.Win();
                // Destroying the component stops Update so Win is not called again.
                Destroy(this);
            }
        }
        else
        {
            if ((Truck.position - tr.position).sqrMagnitude < DistLimit)
            {
                CurrentCheckPoint++;
                if (CurrentCheckPoint < MissionManager.Instance.CurrentMission.drivingMission.CheckPoints.Length)
                {
                    tr.position = MissionManager.Instance.CurrentMission.drivingMission.CheckPoints[CurrentCheckPoint].position;
                    if (MissionManager.Instance.CurrentMission.drivingMission.Cargo != null)
                    {
                        Fader.SetActive(true);
                    }
                }
                else
                {
                    Truck.GetComponent<Rigidbody>().isKinematic = true;
                    if (!NeedWinCycle)
                    {
                        GameManager.Instance.Win();
                        Destroy(this);
                    }
                    else
                    {
                        WinCycleIsStarted = true;
                    }
                }
            }
        }
	}
}

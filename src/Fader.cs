/*
 * Fades its image from transparent to black over one second, activates the driving mission's
 * cargo, holds black for a second, fades back to clear, then deactivates its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fader : MonoBehaviour {
    public Image img;
    float Timer;
    /// <summary>
    /// Phase 0 fades in, 1 holds, any other value fades out.
    /// </summary>
    int Phase = 0;
    Color transparent = new Color(0f,0f,0f,0f);

	void Update () {
        Timer += Time.deltaTime;
        if (Phase == 0)
        {
            img.color = Color.Lerp(transparent, Color.black, Timer);
            if (Timer > 1f)
            {
                MissionManager.Instance.CurrentMission.drivingMission.Cargo.SetActive(true);
                Phase = 1;
                Timer = 0f;
            }
        }
        else if (Phase == 1)
        {
            if (Timer > 1f)
            {
                Phase = 2;
                Timer = 0f;
            }
        }
        else
        {
            img.color = Color.Lerp(Color.black, transparent, Timer);
            if (Timer > 1f)
            {
                gameObject.SetActive(false);
            }
        }
	}
}

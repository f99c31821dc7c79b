/*
 * Runs a bridge construction one part at a time. SetNewPart takes the current part from the
 * mission, leaves a red copy at its final pose as a target, spawns a movable copy with a
 * ConstructionPiece at the spawn point and hides the original. PiecePlaced rewards, advances and
 * either wins or sets up the next part.
 */
using UnityEngine;

public class ConstructionManager : MonoBehaviour {
    private static ConstructionManager _instance;
    public static ConstructionManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<ConstructionManager>();
            }
            return _instance;
        }
    }

    public Material redMaterial;

    public GameObject redPart;
    GameObject placedPart;
    GameObject grabbedPart;
    Renderer grabbedRend;

    /// <summary>
    /// Index into BridgeParts; PiecePlaced declares a win once it reaches the array length.
    /// </summary>
    public int currentPart = 0;

    public Transform PiecePointer;// grabbedRend.bounds.center

    public void SetNewPart()
    {
        placedPart = MissionManager.Instance.CurrentMission.constructionMission.BridgeParts[currentPart];
        redPart = (GameObject)Instantiate(placedPart, placedPart.transform.position, placedPart.transform.rotation);
        redPart.transform.localScale = placedPart.transform.lossyScale;
        grabbedPart = (GameObject)Instantiate(placedPart, MissionManager.Instance.CurrentMission.constructionMission.PartsSpawnPoint.position, placedPart.transform.rotation);
        grabbedRend = grabbedPart.GetComponent<Renderer>();
        // The lift y + extents.y − center.y puts the bounds bottom at the spawn height; example:
        // spawn y 0, center 2, extents 1 gives a lift of −1, moving the bottom from 1 to 0.
        grabbedPart.transform.Translate(Vector3.up * (grabbedPart.transform.position.y + grabbedRend.bounds.extents.y - grabbedRend.bounds.center.y), Space.World);
        // This and the next step centre the bounds over the spawn point in x and z.
        grabbedPart.transform.Translate(Vector3.right * (grabbedPart.transform.position.x - grabbedRend.bounds.center.x), Space.World);
        grabbedPart.transform.Translate(Vector3.forward * (grabbedPart.transform.position.z - grabbedRend.bounds.center.z), Space.World);
        grabbedPart.GetComponent<ConstructionPiece>().SetStartingParameters(redPart, placedPart);
        grabbedPart.transform.localScale = placedPart.transform.lossyScale;
        placedPart.SetActive(false);
        grabbedPart.SetActive(true);
        redPart.SetActive(true);
        ChangeMaterialToRed(redPart);
        PiecePointer.gameObject.SetActive(true);
        PiecePointer.position = grabbedRend.bounds.center;
    }

    void ChangeMaterialToRed(GameObject go)
    {
        Renderer rend;
        rend = go.GetComponent<Renderer>();
        // Every material slot is swapped so the target shows entirely red.
        Material[] mats = new Material[rend.materials.Length];
        for (int i = 0; i < rend.materials.Length; i++)
        {
            mats[i] = redMaterial;
        }
        rend.materials = mats;
    }

    public void PiecePlaced()
    {
        GameManager.Instance.GiveRewardForPiecePlaced();
        MissionManager.Instance.AddLocalProgress();
        currentPart++;
        if (currentPart >= MissionManager.Instance.CurrentMission.constructionMission.BridgeParts.Length)
        {
            GameManager.Instance.Win();
        }
        else
        {
            SetNewPart();
        }
    }
}

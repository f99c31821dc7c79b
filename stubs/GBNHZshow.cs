// Stand-in for the game's ads wrapper: there is no ad service, so showing an ad only says so.
using UnityEngine;

public class GBNHZshow
{
    public static readonly GBNHZshow Instance = new GBNHZshow();
    public void ShowNow() => Debug.Log("Ad shown");
}

// Stand-in for the game's analytics wrapper: there is no analytics service, so each event and its
// values are written through Debug.Log.
using UnityEngine;

public class LANRIDORFlurry
{
    public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();
    public void pSetEventStr(string eventName) => Debug.Log("Event: " + eventName);
    public void pSetEventKeyVal(string eventName, string value) => Debug.Log("Event: " + eventName + " = " + value);
    public void pSetEventNameKeyVal(string eventName, string key, string value) => Debug.Log("Event: " + eventName + " " + key + " = " + value);
}

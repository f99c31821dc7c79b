using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A traffic waypoint. A car that reaches it drives on to one of next_wps, picked at random.
/// </summary>
public class WP : MonoBehaviour {
	public List<WP> next_wps;
}

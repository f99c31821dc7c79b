/*
 * Turns this object to face Target after each frame's movement.
 */
using UnityEngine;

public class LookAter : MonoBehaviour {

	public Transform Target;
	private Transform tr;

	void Start()
	{
		tr = transform;
	}

	void LateUpdate () {

		tr.LookAt (Target);
	
	}
}

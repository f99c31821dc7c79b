/*
 * Each LateUpdate points this object's forward along the world-space GlobalAxis by looking at a
 * point one GlobalAxis away from itself.
 */
using UnityEngine;

public class LookAtterAxisGlobal : MonoBehaviour {

	public Vector3 GlobalAxis;

	Transform tr;
	void Start()
	{
		tr = transform;
	}

	void LateUpdate () {
		
		transform.LookAt (tr.position + GlobalAxis);
		
	}
}

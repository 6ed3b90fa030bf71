/*
 * After each frame's updates, holds the object at its starting z depth and zeroes its local x and
 * y rotation, keeping it planar.
 */
using UnityEngine;

public class Constrain2D : MonoBehaviour {
	
	public float depth;

	public void Start () {
		depth = transform.position.z;
	}

	public void LateUpdate () {
		transform.position = new Vector3(transform.position.x,transform.position.y,depth);
		Vector3 angles = transform.localEulerAngles;
		angles.x = 0;
		transform.localEulerAngles = angles;
		angles = transform.localEulerAngles;
		angles.y = 0;
		transform.localEulerAngles = angles;
	}
	
}

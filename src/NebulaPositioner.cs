/*
 * On Awake, moves the object to the camera's top-left viewport corner while keeping its own depth.
 */
using UnityEngine;

[System.Serializable]
public class NebulaPositioner : MonoBehaviour {
	
public Camera referenceCamera;

public virtual void Awake () {
	var position = referenceCamera.ViewportToWorldPoint(new Vector3(0,1,1));
	position.z = transform.position.z;
	transform.position = position;
}
}

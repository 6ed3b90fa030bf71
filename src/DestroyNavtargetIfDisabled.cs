using UnityEngine;

public class DestroyNavtargetIfDisabled : MonoBehaviour {
	
	/// <summary>
	/// Only the child named navTarget is destroyed; the object itself stays.
	/// </summary>
	public void OnDisable () {
		
		Transform child = transform.Find("navTarget");
		if(child) Destroy (child.gameObject);
	}

}

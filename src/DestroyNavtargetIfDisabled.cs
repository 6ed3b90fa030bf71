using UnityEngine;

public class DestroyNavtargetIfDisabled : MonoBehaviour {
	
	/// <summary>
	/// Only the nav line child, named navTarget(Clone) as instantiated, is destroyed; the object itself stays.
	/// </summary>
	public void OnDisable () {
		
		Transform child = transform.Find("navTarget(Clone)");
		if(child) Destroy (child.gameObject);
	}

}

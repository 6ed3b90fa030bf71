/*
 * Destroys the whole GameObject as soon as this component is disabled.
 */
using UnityEngine;

public class DestroyIfDisabled : MonoBehaviour {
	
	public void OnDisable () {
		Destroy(this.gameObject);
	}

}

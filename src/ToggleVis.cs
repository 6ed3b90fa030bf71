/*
 * Moves this object onto layer 15 when the flag is false, and back to its starting layer when it
 * is true.
 */
using UnityEngine;
[System.Serializable]
public class ToggleVis : MonoBehaviour {

	int originalLayer;
	
	public ToggleVis(){
	}
	public virtual void Awake () {
		originalLayer = gameObject.layer;
	
	}
	
	public virtual void ToggleVisibility(bool status){
		if(!status){
			gameObject.layer = 15;
		}else{
			gameObject.layer = originalLayer;
		}
	}
}

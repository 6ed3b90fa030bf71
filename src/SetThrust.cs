/*
 * Sets an engine's throttle to a fixed percentage when clicked, then calls Disable on every
 * SetThrust under the same parent, this one included.
 */
using UnityEngine;

[System.Serializable]
public class SetThrust : MonoBehaviour {
	public	float		percentThrust;
	private	component_engine	shipComponent;
	private	Color		activeColor;
	private	Color		passiveColor;

	// Use this for initialization
	public void Initialize (ship_component[] components) {
		shipComponent = components[0] as component_engine;
	}
	
	public void ClickDown () {
		// percentThrust is in percent, so 75 becomes a throttle of 0.75.
		shipComponent.SetThrottle(percentThrust/100);
		foreach (SetThrust script in
		    transform.parent.GetComponentsInChildren(typeof(SetThrust)))
		    script.Disable();
	}
	
	public void Disable () {
	}
}

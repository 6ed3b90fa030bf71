/*
 * Toggles power on the linked controls' components from a button whose colour shows the state, and
 * switches extra scripts on or off with it. Start sets the colour from the first component's
 * enabled flag. Each ClickUp calls TogglePower and then swaps both the colour and the extra
 * scripts' enabled state.
 */
using UnityEngine;

[System.Serializable]
public class PowerButton : MonoBehaviour {
	public	GenericControls	controls;
	public	MonoBehaviour[]	disableOtherScripts;
	public	MeshFilter	meshFilter;
	private	Color		activeColor;
	private	Color		inactiveColor;
	private	Color		currentColor;

	// Use this for initialization
	public void Start () {
		activeColor = VERTEXCOLORSET.Get(meshFilter);
		// Inactive is half RGB with alpha kept.
		inactiveColor = new Color(activeColor.r/2, activeColor.g/2, activeColor.b/2, activeColor.a);
		if (!controls.Component())
			return;
		if (controls.Component().enabled)
			currentColor = activeColor;
		else
			currentColor = inactiveColor;
		VERTEXCOLORSET.Set(meshFilter, currentColor);
	}
	
	public void ClickUp () {
		controls.TogglePower();
		SwitchColors();
	}
	
	public void SwitchColors () {
		if (currentColor == activeColor){
			VERTEXCOLORSET.Set(meshFilter, inactiveColor);
			currentColor = inactiveColor;
			foreach (MonoBehaviour script in disableOtherScripts)
				script.enabled = false;
		}
		else {
			VERTEXCOLORSET.Set(meshFilter, activeColor);
			currentColor = activeColor;
			foreach (MonoBehaviour script in disableOtherScripts)
				script.enabled = true;
		}
	}
}

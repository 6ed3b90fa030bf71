/*
 * Lets the player toggle a weapon's forced-fire mode from a button that shows full colour while
 * forcing and half colour otherwise. Start takes the mesh's current colour as the active one.
 * ClickUp then flips the weapon state and the colour together.
 */
using UnityEngine;

[System.Serializable]
public class FireButton : MonoBehaviour {
	public	GenericControls	controls;
	private	component_weapon	weapon;
	public	MeshFilter		meshFilter;
	private	Color			activeColor;
	private	Color			inactiveColor;
	private	Color			currentColor;

	// Use this for initialization
	public void Start () {
		activeColor = VERTEXCOLORSET.Get(meshFilter);
		inactiveColor = new Color(activeColor.r/2, activeColor.g/2, activeColor.b/2, activeColor.a);
		
		// With no linked component, weapon stays unset and the mesh keeps its colour.
		if (!controls.Component())
			return;
			
		weapon = controls.Component() as component_weapon;
		if (weapon.ForcingFire())
			currentColor = activeColor;
		else
			currentColor = inactiveColor;
		VERTEXCOLORSET.Set(meshFilter, currentColor);
	}
	
	public void ClickUp () {
		// Each click toggles forced fire, and the colour with it.
		weapon.ForceFire(!weapon.ForcingFire());
		SwitchColors();
	}
	
	public void SwitchColors () {
		if (currentColor == activeColor){
			VERTEXCOLORSET.Set(meshFilter, inactiveColor);
			currentColor = inactiveColor;
		}
		else {
			VERTEXCOLORSET.Set(meshFilter, activeColor);
			currentColor = activeColor;
		}
	}
}

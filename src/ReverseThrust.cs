/*
 * Switches an engine between forward and reverse thrust from a clickable control, keeping its
 * colour and the spin direction of an optional engine model in step.
 */
using UnityEngine;

[System.Serializable]
public class ReverseThrust : MonoBehaviour {
	public	GenericControls	controls;
	public	MeshFilter		filter;
	public	RotateSlowly	turningEngine;
	private	component_engine	engine;
	public	Color			activeColor;
	private	Color			passiveColor;
	private	Color			currentColor;

	// Use this for initialization
	public void Start () {
		passiveColor = new Color(activeColor.r/2, activeColor.g/2, activeColor.b/2, activeColor.a);
		engine = controls.Component() as component_engine;
		// Negative thrust means reverse is already on, so the control starts active and the model
		// spins backwards.
		if (engine.GetThrust() < 0){
			currentColor = activeColor;
			if (turningEngine)
				turningEngine.MultiplySpeed(-1);
		}
		else
			currentColor = passiveColor;
		VERTEXCOLORSET.Set(filter, currentColor);
	}
	
	public void ClickDown () {
		// Each click reverses the engine and negates the spin, so two clicks restore both.
		engine.ReverseThrust();
		if (turningEngine)
			turningEngine.MultiplySpeed(-1);
		if (currentColor == activeColor)
			currentColor = passiveColor;
		else if (currentColor == passiveColor)
			currentColor = activeColor;
		VERTEXCOLORSET.Set(filter, currentColor);
	}
}

/*
 * Toggles an engine's afterburner from a clickable control and keeps the control's colour and an
 * optional spinning engine model in step with it. Start reads the engine's state once. Each
 * ClickDown then flips the engine, the colour and the spin speed together.
 */
using UnityEngine;

[System.Serializable]
public class AfterburnerControl : MonoBehaviour {
	public	GenericControls	controls;
	public	MeshFilter		filter;
	public	RotateSlowly	turningEngine;
	private	component_engine	engine;
	public	Color			activeColor;
	private	Color			passiveColor;
	private	Color			currentColor;

	// Use this for initialization
	public void Start () {
		// Passive is active at half RGB with alpha kept, e.g. (1, 0.6, 0.2, 1) gives (0.5, 0.3,
		// 0.1, 1).
		passiveColor = new Color(activeColor.r/2, activeColor.g/2, activeColor.b/2, activeColor.a);
		engine = controls.Component() as component_engine;
		if (engine.IsAfterburning()){
			currentColor = activeColor;
			if (turningEngine)
				turningEngine.MultiplySpeed(2);
		}
		else
			currentColor = passiveColor;
		VERTEXCOLORSET.Set(filter, currentColor);
	}
	
	public void ClickDown () {
		if (currentColor == activeColor){
			engine.Afterburn(false);
			if (turningEngine)
				turningEngine.MultiplySpeed(0.5f);
			currentColor = passiveColor;
			VERTEXCOLORSET.Set(filter, currentColor);
		}
		else if (currentColor == passiveColor){
			engine.Afterburn(true);
			if (turningEngine)
				turningEngine.MultiplySpeed(2);
			currentColor = activeColor;
			VERTEXCOLORSET.Set(filter, currentColor);
		}
	}
}

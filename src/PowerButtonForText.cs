/*
 * Shows "Yes" while the first selected component has a parent transform and "No" otherwise, and
 * rechecks every frame once a component is linked.
 */
using UnityEngine;

[System.Serializable]
public class PowerButtonForText : MonoBehaviour {
	private	ship_component	component;
	public	TextMesh		textReadout;

	public void Initialize (ship_component[] selectedComponents) {
		component = selectedComponents[0];
		CheckPoweredStatus();
	}
	
	public void Update () {
		if (component)
			CheckPoweredStatus();
	}

	public void CheckPoweredStatus () {
		if (component.transform.parent)
			textReadout.text = "Yes";
		else
			textReadout.text = "No";
	}
}

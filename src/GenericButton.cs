/*
 * Labels a button with its configured text. On mouse down it sends the configured message to the
 * first selected component if that component has a parent.
 */
using UnityEngine;

[System.Serializable]
public class GenericButton : MonoBehaviour {
	public	string		text = "Generic";
	public	string		message = string.Empty;
	public	TextMesh	info;
	private	ship_component	component;

	public void Initialize (ship_component[] selectedComponents) {
		component = selectedComponents[0];
		info.text = text;
	}
	
	public void OnMouseDown () {
		if (component.transform.parent)
			component.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}

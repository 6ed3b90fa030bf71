/*
 * Passes each click-down to the parent object as the configured message.
 */
using UnityEngine;
[System.Serializable]
public class SendMessageUp : MonoBehaviour {
	
	public string message;
	
	public virtual void ClickDown ()
	{
		transform.parent.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}

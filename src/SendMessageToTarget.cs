/*
 * Colours this object's mesh in the player faction colour at start, and passes each click-down on
 * to a chosen target object.
 */
using UnityEngine;
[System.Serializable]
public class SendMessageToTarget : MonoBehaviour {
	
	public GameObject target;
	public string message;
	
	private Color activeColor;
	private MeshFilter filter;
	
	public SendMessageToTarget()
	{
		message = string.Empty;
	}
	
	// Use this for initialization
	public virtual void Start () 
	{
		activeColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString());
		filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		VERTEXCOLORSET.Set(filter, activeColor);
	}
	
	public virtual void ClickDown ()
	{
		// Because no receiver is required, a target without a method of this name gives no error.
		target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}

/*
 * Tints a button in the player faction colour and, when clicked, asks its target object by message
 * name to page forward or backward.
 */
using UnityEngine;

[System.Serializable]
public class ScrollButton : MonoBehaviour
{
	public GameObject 		scrollableObject;
	public bool				scrollForward;
	public bool				scrollBackward;
	
	public virtual void Start()
	{
		Color factionColor = ProjectInfo.GetFactionColor( ProjectInfo.playerFaction.ToString() );
		
		MeshFilter mesh = GetComponent(typeof(MeshFilter)) as MeshFilter;
		VERTEXCOLORSET.Set( mesh, factionColor );
	}

	public virtual void ClickDown()
	{
		// Forward wins if both flags are set; if neither is set, a click does nothing.
		if( scrollForward )
			scrollableObject.SendMessage("ScrollForward", SendMessageOptions.DontRequireReceiver);
			
		else if( scrollBackward )
			scrollableObject.SendMessage("ScrollBackward", SendMessageOptions.DontRequireReceiver);
	}
	 
} // class ScrollButton

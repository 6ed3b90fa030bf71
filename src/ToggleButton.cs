/*
 * A button tinted in the player's faction color that reports clicks to its parent by message and
 * can flash between full and half-brightness color. Clicking sends messageToSendUp to the parent
 * with this button and stops flashing; ToggleFlash starts or stops the Flash coroutine, which
 * swaps the color every flashInterval seconds.
 */
using UnityEngine;
using System.Collections;

public class ToggleButton : MonoBehaviour {
	
	public string messageToSendUp = "ToggleButton";
	
	private Color activeColor;
	private Color inactiveColor;
	private Color currentColor;
	
	private MeshFilter filter;

	private float flashInterval = .5f;
	private bool flashing;

	public void Start () {
		
		activeColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString());
		inactiveColor = new Color(activeColor.r/2, activeColor.g/2, activeColor.b/2, activeColor.a);
		
		filter = GetComponent(typeof(MeshFilter)) as MeshFilter;	
		VERTEXCOLORSET.Set(filter, activeColor);
		currentColor = activeColor;
	}
	
	public void ClickDown () {
		transform.parent.SendMessage(messageToSendUp, this);
		ToggleFlash(false);
	}
	
	public void Deactivate () {
	}
	
	public void Activate () {
	}
	
	public void ToggleFlash (bool status) {
		
		if(status)
		{
			StopAllCoroutines();
			StartCoroutine("Flash");
			flashing = true;
		}
		
		else
		{
			StopAllCoroutines();
			VERTEXCOLORSET.Set(filter, activeColor);
			flashing = false;
		}
	}
	public IEnumerator Flash () {
		
		while(true)
		{
			if(currentColor == activeColor) currentColor = inactiveColor;
			else if (currentColor == inactiveColor) currentColor = activeColor;
			
			// The swapped color is applied after the wait, so the first visible change comes one
			// interval after flashing starts.
			yield return new WaitForSeconds(flashInterval);
			VERTEXCOLORSET.Set(filter, currentColor);
		}
	}
	public bool IsFlashing () {
		return flashing;
	}
	
}

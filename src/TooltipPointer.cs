/*
 * Pulses a pointer's two meshes in the player's faction colour and types its tooltip text in
 * letter by letter. Start makes both meshes fully transparent, starts the fade, hides the text for
 * one frame, then shows it and types it. FadeIn and FadeOut start each other, so the alpha swings
 * between about .05 and .5 for as long as the object runs.
 */
using UnityEngine;
using System.Collections;

public class TooltipPointer : MonoBehaviour{
	public MeshFilter filter;
	public MeshFilter arrowfilter;
	Color activeColor;
	Color inactiveColor;
	public TextMesh tooltip;
	
	public IEnumerator Start(){
		tooltip.gameObject.active = false;
		activeColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString());
		inactiveColor = activeColor;
		inactiveColor.a = 0;
		VERTEXCOLORSET.Set(filter,inactiveColor);
		VERTEXCOLORSET.Set(arrowfilter,inactiveColor);
		StartCoroutine("FadeIn");
		yield return null;
		tooltip.gameObject.active = true;
		StartCoroutine(TypeIn());		
	}
	public IEnumerator FadeIn(){
		Color currentColor = VERTEXCOLORSET.Get(filter);
		while(currentColor.a < .5f){
			// Aiming at .55 rather than .5 lets the easing actually pass the loop's .5 limit; at
			// deltaTime .02 alpha 0 becomes .033.
			float lerp = Mathf.Lerp(currentColor.a,.55f,Timer.deltaTime * 3);
			var newColor = currentColor;
			newColor.a = lerp;
			VERTEXCOLORSET.Set(filter,newColor);
			VERTEXCOLORSET.Set(arrowfilter,newColor);
			currentColor = newColor;
			yield return null;
		}
		StartCoroutine("FadeOut");
	}
	public IEnumerator FadeOut(){
		Color currentColor = VERTEXCOLORSET.Get(filter);
		while(currentColor.a > .05f){
			// Lerping toward 0 only approaches it, so the loop stops at .05 instead.
			float lerp = Mathf.Lerp(currentColor.a,0,Timer.deltaTime * 3);
			var newColor = currentColor;
			newColor.a = lerp;
			VERTEXCOLORSET.Set(filter,newColor);
			VERTEXCOLORSET.Set(arrowfilter,newColor);
			currentColor = newColor;
			yield return null;
		}
		StartCoroutine("FadeIn");
	}
	public IEnumerator TypeIn(){
		string completeText = tooltip.text;
		tooltip.text = string.Empty;
		var count = 0;
		// Using <= makes the last pass show the whole string; "Hi" shows "", "H", then "Hi".
		while(count <= completeText.Length){
			tooltip.text = completeText.Substring(0,count);
			yield return new WaitForSeconds(.01f);
			count++;
		}
	}
}

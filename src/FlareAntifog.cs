/*
 * Clicking grows the anti-fog particles, waits seven seconds, then fades out if a fader is set and
 * loads the saved level, falling back to firstLevel.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FlareAntifog : MonoBehaviour {
	public ParticleAnimator antiFog;
	public string firstLevel;
	public FadeGUITexture fader;
	
	public virtual IEnumerator OnMouseDown () {
		antiFog.sizeGrow = 1.0f;
		yield return new WaitForSeconds(7);
		StartCoroutine("LoadLevel");
	}
	
	public virtual IEnumerator LoadLevel () {
		if (fader) yield return fader.StartCoroutine(fader.FadeOut());
		var levelToLoad = PlayerPrefs.GetString("CurrentLevel", firstLevel);
		// In the editor the saved level is ignored, so play starts at firstLevel.
		if (Application.isEditor) levelToLoad = firstLevel;
		Application.LoadLevel(levelToLoad);
	}
}

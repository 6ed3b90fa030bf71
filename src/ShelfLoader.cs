/*
 * Passes a click on a numbered shelf frame to the shelf: it loads when docked and selects
 * otherwise.
 */
using UnityEngine;

[System.Serializable]
public class ShelfLoader : MonoBehaviour {
	public int frameNumber;
	
	public virtual void Start () {
		// Uses the name's last character, so "frame3" gives 3.
		frameNumber = int.Parse(gameObject.name.Substring(gameObject.name.Length - 1));
	}
	
	public virtual void ClickDown () {
		if (ProjectInfo.docked)
			ProjectInfo.shipyardShelf.StartCoroutine(ProjectInfo.shipyardShelf.LoadFromWindow(frameNumber));
		else 
			ProjectInfo.shipyardShelf.SelectFromWindow(frameNumber);
	}
}

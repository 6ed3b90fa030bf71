using UnityEngine;

[System.Serializable]
public class GhostInfo : MonoBehaviour{

	//this is the central ghostline part that handles mouse events, while the other two parts are only representations of a ghostline on screen.
	private bool beingDragged = false;
	private Vector3 originalPosition;

	public virtual void ClickDown(){
		originalPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		beingDragged = true;
	}
	public virtual void ClickUp(){
		print("click up!");
		beingDragged = false;
	}
	public virtual void Update(){
		if(beingDragged){
			// Moves by the mouse's world-space change since the last frame, so the grab point
			// keeps its offset from the object.
			transform.position = transform.position + -(originalPosition - Camera.main.ScreenToWorldPoint(Input.mousePosition));
			originalPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
	}
}

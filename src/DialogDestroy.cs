/*
 * Plays the confirmation sound on start. On click it plays the cancel sound and dismisses this
 * object's SpawnDialog when that dialog is dismissible.
 */
using UnityEngine;

[System.Serializable]
public class DialogDestroy : MonoBehaviour
{
	private SpawnDialog dialog;
	
	public virtual void Start(){
		dialog = ((SpawnDialog) GetComponent(typeof(SpawnDialog)));
		ProjectInfo.PlayConfirmation();
	}
	
	public virtual void ClickDown(){
		ProjectInfo.PlayCancelation();
		if(dialog && dialog.dismissible)
			dialog.StartCoroutine(dialog.Dismiss());
	}
}

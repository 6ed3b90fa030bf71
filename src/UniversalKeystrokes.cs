/*
 * Escape opens a yes/no exit dialog and a yes loads the title scene. tryingToQuit stops a second
 * dialog from opening until Exit gets the answer and resets it.
 */
using UnityEngine;
using System.Collections;

public class UniversalKeystrokes : MonoBehaviour{
	bool tryingToQuit;
	float originalTimeScale = 1;
	
	public void Update(){
		if(Input.GetKeyDown("escape") && tryingToQuit == false){
			tryingToQuit = true;
			StartCoroutine("CheckAboutQuit");
		}
	}
	
	public IEnumerator CheckAboutQuit(){
		originalTimeScale = Time.timeScale;
		// Passes this object and the name Exit, matching the Exit method below, which reads the
		// dialog's answer.
		var dialog = ProjectInfo.SpawnYesNoDialog("Really Exit?",gameObject,"Exit",true);
		yield return dialog.StartCoroutine(dialog.WaitForAnswer());
	}
	
	public void Exit(SpawnDialog dialog){
		if(dialog.yesnoResponse == true){
			// Time scale goes back to 1 before the scene changes.
			Time.timeScale = 1;
			var shipyard = GameObject.Find("Shipyard");
			var activeFleet = GameObject.Find("Active Fleet");
			ProjectInfo.targetCamera.NoTarget();
			var goodbye = new GameObject("Doom Object");
			// Either object may be absent, so each is checked before it is moved under the new
			// object.
			if(shipyard != null)shipyard.transform.parent = goodbye.transform;
			if(activeFleet != null)activeFleet.transform.parent = goodbye.transform;
			Application.LoadLevel("title");
		}
		// Called on either answer so the dialog can close; Escape may ask again.
		tryingToQuit = false;
		dialog.RendezVous();
	}
}

/*
 * Four seconds after Start, asks ProjectInfo to spawn a "Commander" event dialog, passing this
 * object and the name of its Commander method.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CalendulaShipyard : MonoBehaviour{
	
	public virtual IEnumerator Start(){
		yield return new WaitForSeconds(4);
		ProjectInfo.SpawnEventDialog("Commander", gameObject, "Commander", false);
	}
	
	public virtual void Commander(){
	}
}

/*
 * A shipyard entry that, when clicked, replaces the ship tagged "current_ship" with a new copy of
 * the ship at the index given to Initialize. The old ship's components go back to the shelf, the
 * camera follows the new ship, and the old ship is then destroyed. SaveShip runs as a coroutine
 * answering a yes/no dialog. It checks that the ship has the required parts and asks for a name
 * through NameShip before saving.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SelectShipFromShipyard : MonoBehaviour {
	private int thisShipIndex;
	private bool errorLoadingShip;
	
	public virtual void Initialize (int shipIndex) {
		this.thisShipIndex = shipIndex;
	}
	
	public virtual void ClickDown (){
		GameObject currentShip = GameObject.FindWithTag("current_ship");
		// Spawns the copy at the origin from the index set by Initialize, which must be called
		// first with an index inside the array.
		GameObject newShip = (GameObject)Instantiate(ShipyardInfo.shipsAvailableAtThisShipyard[this.thisShipIndex].gameObject, new Vector3(0, 0, 0), Quaternion.identity);
		// Strips the "(Clone)" suffix Unity appends to instantiated copies, where ShipInfo.Awake
		// has not already done so.
		newShip.name = newShip.name.Replace("(Clone)", "");
		Transform hull = newShip.transform.Find("hull");
		// Resets the copy's hull scale to one, whatever scale the source ship's hull has.
		hull.localScale = Vector3.one;
		newShip.tag = "current_ship";
		newShip.gameObject.SetActiveRecursively(true);
		ProjectInfo.shipyardShelf.StartCoroutine(ProjectInfo.shipyardShelf.Start());
		if (currentShip) {
			// Each of the old ship's components is returned to the shelf before the old ship is
			// destroyed at the end.
			foreach (ship_component sc in currentShip.GetComponentsInChildren(typeof(ship_component)))
				ProjectInfo.shipyardShelf.ReturnComponent(sc.gameObject); 
		}
		ProjectInfo.targetCamera.NewTarget(newShip);
		if (currentShip)
			Destroy(currentShip);
	}
	
	public virtual IEnumerator SaveShip(SpawnDialog returningDialog) {
		if (returningDialog.yesnoResponse) {
			GameObject currentShip = GameObject.FindWithTag("current_ship");
		
			component_generator requiredGenerator = (component_generator)currentShip.GetComponentInChildren(typeof(component_generator));
			component_sensor requiredSensor = (component_sensor)currentShip.GetComponentInChildren(typeof(component_sensor));
			// A ship needs both a generator and a sensor; if either is missing it is not saved and
			// the dialog is still answered.
			if (!requiredGenerator || !requiredSensor) {
				print("This ship doesn't have the necessary components to be spaceworthy.");
				errorLoadingShip = true;
               	returningDialog.RendezVous();
               	yield break;
			}
			// "NameShip" is the method the input dialog calls back, with the current name as the
			// default; waiting here means the ship is saved under the new name.
			SpawnDialog newDialog = ProjectInfo.SpawnInputDialog("Name Ship", gameObject, "NameShip", currentShip.name);
      		yield return newDialog.StartCoroutine(newDialog.WaitForAnswer());
			ShipyardInfo.SaveShip(currentShip); 
		}
    	// The dialog is answered on the "no" path too.
    	returningDialog.RendezVous();
	}
	
	public virtual void NameShip(SpawnDialog returningDialog){
		GameObject currentShip = GameObject.FindWithTag("current_ship");
		currentShip.name = returningDialog.inputResponse;
		returningDialog.RendezVous();
	}
}

/*
 * One row of a component list: it names the component, shows its alert status and flashes the
 * background in the alert colour before fading it back. Update starts a polling coroutine whenever
 * none is pending. The toggle and select methods act only on ships whose root tag matches the
 * player faction.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RowControls : MonoBehaviour {
	public	TextMesh	leftColumn;
	public	TextMesh	rightColumn;
	public	MeshFilter	background;
	public	Color		damagedColor;
	public	float		checkStatusSoOften = 0.5f;
	private	bool		pollingComponentStatus;
	private	Damageable	damageable;
	private	string		currentStatus = string.Empty;
	private	ship_component	linkedComponent;
	
	public void Initialize (ship_component component) {	
		linkedComponent = component;
		damageable = linkedComponent.GetComponent(typeof(Damageable)) as Damageable;
		
		string componentName = linkedComponent.gameObject.name;
		if (componentName.Contains("(")){
			componentName = componentName.Remove(componentName.IndexOf("("), 7);	// "(Clone)" length of 7
		}
		componentName = componentName.Remove(0, 10);			// "supsystem_" length of 10 chars
		leftColumn.text = componentName;
		VERTEXCOLORSET.Set(background, Color.clear);
	}
	
	public void Update(){
		// The flag stays true through the wait in PollShipStatus, so Update starts at most one
		// poll per checkStatusSoOften seconds.
		if (linkedComponent && !pollingComponentStatus)
			StartCoroutine(PollShipStatus());
	}
	
	public IEnumerator PollShipStatus () {
		pollingComponentStatus = true;
		var alertStatus = linkedComponent.GetAlertStatus();
		if (alertStatus != currentStatus){
			currentStatus = alertStatus;
			rightColumn.text = alertStatus;
			VERTEXCOLORSET.Set(background, linkedComponent.GetAlertLevel());
			// Stopping by name before restarting keeps a single fade running after each status
			// change.
			StopCoroutine("FadeBackground");
			StartCoroutine("FadeBackground");
		}
		yield return new WaitForSeconds(checkStatusSoOften);
		pollingComponentStatus = false;
	}
	
	public void AddNumberToName (int componentNumber) {
		leftColumn.text = leftColumn.text + " " + componentNumber;
	}
	
	public IEnumerator FadeBackground () {
		Color currentColor = VERTEXCOLORSET.Get(background);
		// Lerp only approaches 0.2, so the loop stops at 0.22. With a step of 0.1, alpha goes 1,
		// 0.92, 0.848 and onward.
		while (currentColor.a > 0.22f){
			currentColor.a = Mathf.Lerp(currentColor.a, 0.2f, Timer.deltaTime*2);
			VERTEXCOLORSET.Set(background, currentColor);
			yield return null;
		}
	}
	
	public ship_component GetLinkedComponent () {return linkedComponent;}
	
	public void SelectThisComponent () {
		if (linkedComponent.transform.root.gameObject.tag != ProjectInfo.playerFaction.ToString())
			return;
		if (linkedComponent.gameObject.name.StartsWith("supsystem"))
			ProjectInfo.selector.ForceSelection(linkedComponent.gameObject);
	}
	
	public void ToggleThisComponent () {
		if (linkedComponent.transform.root.gameObject.tag != ProjectInfo.playerFaction.ToString())
			return;
		if (linkedComponent.enabled){
			linkedComponent.PowerDown();
			print ("powering down "+linkedComponent.GetType());
			// An immediate poll shows any new status without waiting for the next interval.
			StartCoroutine(PollShipStatus());
		}
		else {
			linkedComponent.PowerUp();
			StartCoroutine(PollShipStatus());
		}
	}
}

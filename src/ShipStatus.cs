/*
 * One row in a ship list. Every checkStatusSoOften seconds it mirrors the ship's alert status and
 * energy, flashing the background on each status change and then fading it back.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ShipStatus : MonoBehaviour {
	public	TextMesh	leftColumn;
	public	TextMesh	rightColumn;
	public	TextMesh	centerColumn;
	public	MeshFilter	background;
	public	float		fadeBackgroundRate = 1f;
	public	float		checkStatusSoOften = 0.25f;
	private	bool		pollingShipStatus;
	private	ShipInfo	linkedShip;
	private	string		currentStatus = string.Empty;

	public void Initialize (ShipInfo ship) {	
		linkedShip = ship;
		leftColumn.text = ship.gameObject.name;
		
		VERTEXCOLORSET.Set(background, Color.clear);
		if (linkedShip)
			InvokeRepeating("PollShipStatus", 0, checkStatusSoOften);
	}
	
	public void PollShipStatus () {
		var alertStatus = linkedShip.GetAlertStatus();
		if (alertStatus != currentStatus){
			currentStatus = alertStatus;
			rightColumn.text = alertStatus;
			VERTEXCOLORSET.Set(background, linkedShip.GetAlertLevel());
			StopCoroutine("FadeBackground");
			StartCoroutine("FadeBackground");
		}
		int totalEnergy = linkedShip.GetTotalEnergyPercent();
		// Below 40% energy the ship is flagged Low Energy. The label was compared earlier in this
		// call, so a change made here reaches it on the next poll at the earliest.
		if (totalEnergy < 40)
			linkedShip.SetAlertStatus("Low Energy", Color.yellow, false);
		else if (linkedShip.GetAlertStatus() == "Low Energy")
			linkedShip.SetAlertStatus("Online", Color.green, false);
		// Readings of 95 or more show as 100%: 97 gives "100%" and 94 gives "94%".
		if (totalEnergy < 95)
			centerColumn.text = totalEnergy+"%";
		else
			centerColumn.text = "100%";
	}
	
	public IEnumerator FadeBackground () {
		Color currentColor = VERTEXCOLORSET.Get(background);
		while (currentColor.a > 0.22f){
			// Same fade as in rows, with the step scaled by fadeBackgroundRate.
			currentColor.a = Mathf.Lerp(currentColor.a, 0.2f, Time.deltaTime*fadeBackgroundRate);
			VERTEXCOLORSET.Set(background, currentColor);
			yield return null;
		}
	}
}

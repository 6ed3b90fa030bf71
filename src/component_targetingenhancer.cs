/*
 * Raises the accuracy of every weapon on the parent ship while powered, and draws power for it.
 * Start gathers the weapons before PowerUp, which restarts the DrawPower loop and applies
 * modifyAccuracyBy. PowerDown stops the loop and resets each weapon to its base accuracy.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class component_targetingenhancer : ship_component {
	//targeting upgrades
	public float powerUse = 50f;
	public float powerDrainRate = 1f;
	public float efficiency = 1;
	public float modifyAccuracyBy = 0.1f;
	public object[] weapons;
	
	public override void Start () {
		if(transform.parent) {
			weapons = transform.parent.GetComponentsInChildren(typeof(component_weapon));
			PowerUp();
		}else
			weapons = new component_weapon[0];
	}
	
	public override void PowerUp () {
		base.PowerUp();
		
		StopCoroutine("DrawPower");
		StartCoroutine("DrawPower");
		foreach(component_weapon weapon in weapons) {
			print("modified " + weapon.gameObject.name);
			weapon.AdjustAccuracy(modifyAccuracyBy);
		}
	}
	
	public override void PowerDown () {
		base.PowerDown();
		StopCoroutine("DrawPower");
		
		foreach(component_weapon weapon in weapons)
			weapon.AdjustAccuracy(0);
	}
	
	public override IEnumerator DrawPower () {
		while(true) {
			float receivedPower = ship.RequestPower(powerUse);
			// Receiving 25 of 50 gives an efficiency of 0.5; the request repeats every
			// 1/powerDrainRate seconds.
			efficiency = receivedPower/powerUse;
			yield return new WaitForSeconds(1/powerDrainRate);
		}
	}
}

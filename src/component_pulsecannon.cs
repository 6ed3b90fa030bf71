/*
 * Fires bursts of pulse munitions from each port, and each volley first needs enough power from
 * the ship. Update starts Fire whenever nothing is firing and forced or automatic fire is on, with
 * or without a target. SetTarget sets a random delay of up to one second, which the next powered
 * volley waits out once.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class component_pulsecannon : component_weapon {
	public Munition pulse;
	
	public float gapBetweenBursts = 4f;
	public float gapBetweenPulses = 0.25f;
	public float pulsesPerBurst = 1f;
	public float individualPulseDrain = 30f;
	public Transform[] ports;
	private float randomDelay;
	
	/// <summary>
	/// Left empty, so the base Start never runs for this cannon or its subclasses that keep it.
	/// </summary>
	public override void Start () {
	}
	
	public override void Update () {
		if(transform.parent) {
			if(!firing && forceFire)
				StartCoroutine(Fire());
			else if(!firing && autofire) {
				StartCoroutine(Fire());
			}
		}
	}
	
	public override IEnumerator Fire () {
		firing = true;		
		//check for fire power availability from the main ship, halt if inadequate
		float receivedPower = DrawPower();
		// With 2 ports and a drain of 30, the cannon requests 60; anything less skips the volley
		// and waits instead.
		if(receivedPower < individualPulseDrain * ports.Length) {
			yield return new WaitForSeconds(5);  //arbitrary recharge delay
			firing = false;
			yield break;
		}else {
			if(randomDelay > 0)
				yield return new WaitForSeconds(randomDelay);
			randomDelay = 0;
			for(int i = 0; i < ports.Length; i++) {
				// pulsesPerBurst is a float, so 1.5 gives two pulses. gapBetweenBursts follows
				// each port's pulses, so 2 ports firing one pulse each take 8.5 seconds.
				for(int j = 0; j < pulsesPerBurst; j++) {
					Vector3 modifyInaccuracy = new Vector3(Random.Range(-inaccuracy, inaccuracy), Random.Range(-inaccuracy, inaccuracy), Random.Range(-inaccuracy, inaccuracy));
					modifyInaccuracy.y = modifyInaccuracy.y/reduceVerticalInaccuracy;
	
					Munition pulseBurst = Instantiate(pulse, ports[i].position, ports[i].rotation * Quaternion.Euler(modifyInaccuracy)) as Munition;
					pulseBurst.Initialize(ship.hull);
					yield return new WaitForSeconds(gapBetweenPulses);
				}
				yield return new WaitForSeconds(gapBetweenBursts);
			}
		}
		firing = false;
			
	}
	
	public override float DrawPower () {
		return ship.RequestPower(individualPulseDrain * ports.Length);
	}
	
	public override void SetTarget(GameObject target) {
		specificTarget = target;
		randomDelay = Random.value;
	}
	
	public virtual void SeekTarget () {
	}
}

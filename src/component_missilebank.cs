/*
 * Launches missiles at the target through gun ports taken in turn while ammunition lasts. Update
 * starts Fire when a target is set, autofire is on and no launch is pending. Fire holds the firing
 * flag for launchRate seconds, even when the target lies outside the arc.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class component_missilebank : component_weapon {
	public GameObject missileType;
	public Transform[] gunPorts;
	private int currentPort;
	private int currentAmmo = -1;
	
	//weapon upgrades
	public float launchRate = 1f;
	public float powerUse = 50f;
	public float powerDrainRate = 1f;
	public Transform hull;
	private float efficiency = 1;
	
	public override void Awake () {
		base.Awake();
		currentAmmo = ammunition;
		ToggleFiring(true);
	}
	
	public override void Update () {
		if(specificTarget && !firing && autofire && ammunition > 0)
			StartCoroutine("Fire");
	}
	
	public override IEnumerator Fire () {
		firing = true;
		// Arc test example: with arcLength 30 the right side is 1.833, so the dot must exceed
		// 0.833, which is within about 34 degrees of the bank's right axis.
		if(Vector3.Dot(transform.right, (specificTarget.transform.position - transform.position).normalized) + 1 > 
			((1 - arcLength/360) * 2)) {
			
			Vector3 fireLoc = new Vector3(gunPorts[currentPort].position.x, gunPorts[currentPort].position.y, transform.position.z);
	
			GameObject missileObject = (GameObject) Instantiate(missileType, fireLoc, transform.rotation);
			Missile missileScript = missileObject.GetComponent(typeof(Missile)) as Missile;
			missileScript.Initialize(transform.parent, specificTarget);
			
			ammunition--;
			if(currentPort < gunPorts.Length-1)
				currentPort++;
			else
				currentPort = 0;
		}
		yield return new WaitForSeconds(launchRate);
		firing = false;
	}
}

/*
 * Feeds turning torque to the ship's navline while powered. Start waits two frames, takes the
 * ship's navline if none is set and then powers up. PowerUp registers with the navline and starts
 * drawing power; PowerDown unregisters and clears navTarget, so LateUpdate stops contributing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class component_thruster : ship_component {
	public float testVar = 5f;
	
	public float thrustPotential = 1f;
	public float powerUse = 50f;
	public float powerDrainRate = 1f;
	public NavlineManager navTarget;
	private float efficiency = 1;
	
	public new IEnumerator Start () {
		yield return null; //to make sure transform.parent is defined...
		yield return null;
		if(!navTarget && ship)
			navTarget = ship.navline;
		
		if(navTarget)
			PowerUp();
	}
	
	public override void LateUpdate () {
		// Example: potential 1, local y 2, efficiency 0.5 and mass 10 add 0.1; the sign follows
		// the side of the hull the thruster sits on.
		if(navTarget && transform.parent)
			navTarget.AddTorquePotential(thrustPotential * transform.localPosition.y * efficiency / transform.parent.rigidbody.mass);
	}
	
	public override void PowerUp () {
		base.PowerUp();
		if(transform.parent)
			navTarget = ship.navline;
		
		if(navTarget)
			navTarget.RegisterNewThruster(this);
		
		StopCoroutine("DrawPower");
		StartCoroutine("DrawPower");
	}
	
	public override void PowerDown () {
		base.PowerDown();
		if(navTarget)
			navTarget.UnregisterThruster(this);
		navTarget = null;
		StopCoroutine("DrawPower");
	}
	
	public override IEnumerator DrawPower () {
		while(true) {
			float receivedPower = ship.RequestPower(powerUse);
			efficiency = receivedPower/powerUse;
			yield return new WaitForSeconds(1/powerDrainRate);
		}
	}
}

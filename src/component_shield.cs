/*
 * Protects nearby colliders: PowerUp sends AddProtector to each collider within shieldRadius at
 * that moment, and ModifyDamage scales incoming damage by shieldStrength.
 */
using UnityEngine;

[System.Serializable]
public class component_shield : ship_component {
	public float shieldRadius = 3f;
	public float shieldStrength = 0.2f;
	
	public override void PowerUp () {
		base.PowerUp();
		foreach(Collider entry in Physics.OverlapSphere(transform.position, shieldRadius))
			entry.SendMessage("AddProtector", this, SendMessageOptions.DontRequireReceiver);
	}
	
	public override void PowerDown () {
		base.PowerDown();
	}
	
	public override float ModifyDamage (float damage) {
		print("gimbo "+Time.time);
		// With a strength of 0.2, 100 damage becomes 20.
		return damage*shieldStrength;
	}
}

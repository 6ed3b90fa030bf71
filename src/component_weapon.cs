/*
 * Base class for ship weapons, holding ammunition, range, arc, accuracy and the firing flags that
 * subclasses read in their Update and Fire coroutines. Accuracy becomes an angular spread in
 * degrees, and AdjustAccuracy lets another component shift it from the stored base. The remaining
 * virtual members return defaults for subclasses to override.
 */
using UnityEngine;

[System.Serializable]
public class component_weapon : ship_component {
	public int ammunition;
	public float weaponRange = 50f;
	public float minimumRange = 10f;
	
	public float accuracy = 0.9f;
	public float arcLength = 30f;
	protected float inaccuracy;
	private float originalAccuracy; //preserved original accuracy, to reset modified accuracy after targeting enhancement is disabled
	protected bool firing;
	protected bool autofire;
	protected bool forceFire;
	protected float reduceVerticalInaccuracy = 4f;
	
	protected float hitDebrisInRadius = 0.8f;
	
	protected GameObject specificTarget;
	
	public float aiFiringRadius = 0.9f;
	
	public override void Awake () {
		base.Awake();
		// Accuracy 0.9 gives a spread of 36 degrees; accuracy 1 gives none.
		inaccuracy = (1 - accuracy)*360;
		originalAccuracy = accuracy;
	}
	
	public override bool IsFiring () { return firing; }
	public override void ToggleFiring (bool status) { autofire = status; }
	public override void ForceFire (bool state) { forceFire = state; }
	public override bool ForcingFire () { return forceFire; }
	public override void SetTarget (GameObject target) { specificTarget = target; }
	public override void RemoveTarget () { specificTarget = null; }
	public override GameObject GetTarget () { return specificTarget; }
	public override void AdjustAccuracy (float addedAccuracy) {
		// Adding to the stored base rather than the current value stops repeated calls from
		// stacking, and passing 0 restores the base.
		accuracy = originalAccuracy + addedAccuracy;
		
		// Clamped to 0..1, so 0.9 plus 0.2 yields 1 and zero spread.
		if(accuracy > 1.0f) accuracy = 1.0f;
		if(accuracy < 0) accuracy = 0;
		
		inaccuracy = (1-accuracy) * 360;
	}
	
	public virtual System.Collections.IEnumerator Fire () { yield break; }
	/// <summary>
	/// Hides the base DrawPower and returns 0 unless overridden.
	/// </summary>
	public new virtual float DrawPower () { return 0; }
	public virtual float DrawPower (float request) { return 0; }
	
	//laser battery
	public virtual void FindEndPosition () {}
	public virtual void ResumeFiringSound () {}
	public virtual void DealDamage (Vector3 fromPoint) {}
	
	//laser turret
	public virtual System.Collections.IEnumerator BeamTravel (LineRenderer beam, Vector3 direction, float distance, Damageable[] damageables, Vector3 hitPoint) { yield break; }
	public virtual void CeaseFire () {}
	
	//fighter bay
	public virtual System.Collections.IEnumerator Launch () { yield break; }
	public virtual void Dock (FighterAI fighter) {}
	public virtual System.Collections.IEnumerator RepairFighter () { yield break; }
	public virtual System.Collections.IEnumerator FighterDown () { yield break; }
}

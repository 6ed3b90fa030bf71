/*
 * Tracks hit points for an object, runs incoming damage through its registered shields, pushes its
 * physics body and raises ZeroHealth by SendMessage when health runs out. Damage comes in three
 * ways: directed hits with force that pass on to the body's own Damageable, impact hits scaled by
 * distance, and raw hits; collisions fan impact damage out to every Damageable below this object.
 * lastDamagedBy blocks repeat hits from one source until Update clears it the next frame, and
 * Update also folds damage totals into a damage-per-second figure. ApplyDirectedDamage and
 * ApplyRawDamage need the shield list that Start creates.
 */
using UnityEngine;
using System.Collections;


public class Damageable : MonoBehaviour {

	public float hitPoints = 100f; 
	/// <summary>
	/// Taken from the inspector value in Start; ResetHealth restores it and HitPercentage divides
	/// by it.
	/// </summary>
	private float maxHitPoints;
	
	private bool online = true;
	public ArrayList shields;
	/// <summary>
	/// PrepareForInstantiation fills this typed copy of shields and PrepareForLevelLoad reads it
	/// back, so they run in that order.
	/// </summary>
	public component_shield[] tempShields;
	
	private GameObject lastDamagedBy;
	private float forceToDamageRatio = 2f;
	
	/// <summary>
	/// Sum of the raw, pre-shield damage since Update's last evaluation; impact and raw hits add to
	/// it even while offline.
	/// </summary>
	private float damageThisSecond;
	private float dps;
	private float lastDamagedAt;
	private float evaluationCounter;
	
	private Rigidbody shipRigidbody;
	
	public void Start () {
		maxHitPoints = hitPoints;
		shields = new ArrayList();
		
		// With a collider, this is the body the collider is attached to, which may sit on a parent
		// object.
		if(!collider)
			shipRigidbody = rigidbody;
		else
			shipRigidbody = collider.attachedRigidbody;
			
		// An object that starts with no health reports ZeroHealth at once.
		if(hitPoints <= 0) gameObject.SendMessage("ZeroHealth", SendMessageOptions.DontRequireReceiver);
	}
	
	public void PrepareForInstantiation () {
		if(shields != null)
			tempShields = (component_shield[]) shields.ToArray(typeof(component_shield));
	}
	
	public void PrepareForLevelLoad () {
		shields = new ArrayList(tempShields);
	}
	
	public void OnCollisionEnter (Collision collision) {
		if(collision.collider.attachedRigidbody)
			ApplyDistributedDamage(collision.contacts[0],collision.collider.attachedRigidbody.mass*10f, collision.collider.attachedRigidbody.gameObject);
	}
	
	public void ApplyDirectedDamage (float damage, float forceMultiplier, Vector3 damagePosition, Vector3 damageDirection, GameObject damager) {
	
		// A second hit from the same source in one frame is ignored; Update clears lastDamagedBy
		// every frame.
		if(lastDamagedBy == damager) return;
		lastDamagedBy = damager;
		
		float initialHitPoints = hitPoints;
		
		float damageProgress = damage;
		
		// Each shield that still has a parent transforms the running damage in list order, so
		// shields chain.
		foreach(component_shield shield in shields)
		{
			if(shield.transform.parent)
				damageProgress = shield.ModifyDamage(damageProgress);
		}
		
		Vector3 closestPointOnRectDamaged;
		
		if(collider)
			closestPointOnRectDamaged = collider.ClosestPointOnBounds(damagePosition);
		else
			closestPointOnRectDamaged = shipRigidbody.ClosestPointOnBounds(damagePosition);
			
		float divisor = 1f;
		
		if(Vector3.Distance(closestPointOnRectDamaged,damagePosition) <= 1f) 
			divisor = 1; //adjacency bonus
		else divisor = 1f; //rollover multiplier (UNUSED)

		// Health only drops while positive; this path does not check online.
		if(hitPoints > 0)
			hitPoints -= damageProgress/divisor;
		
		
		if(shipRigidbody)
		{
			// The push uses the unshielded damage, so shields lower health loss but not knockback:
			// damage 10 with multiplier 1 gives a force of 20 along damageDirection.
			shipRigidbody.AddForceAtPosition(damageDirection*damage*forceToDamageRatio*forceMultiplier,closestPointOnRectDamaged);
			
			// After the push, x and y spin and z velocity are zeroed so the body keeps moving and
			// turning in its plane.
			Vector3 angularVelocity = shipRigidbody.angularVelocity;
			angularVelocity.x = 0;
			shipRigidbody.angularVelocity = angularVelocity;
			angularVelocity = shipRigidbody.angularVelocity;
			angularVelocity.y = 0;
			shipRigidbody.angularVelocity = angularVelocity;
			Vector3 velocity = shipRigidbody.velocity;
			velocity.z = 0;
			shipRigidbody.velocity = velocity;
		}
		
		// ZeroHealth fires only on the hit that takes health from positive to zero or below;
		// health is then clamped to 0.
		if(initialHitPoints > 0 && hitPoints <= 0)
		{
			gameObject.SendMessage("ZeroHealth", SendMessageOptions.DontRequireReceiver);
			
			hitPoints = 0;
			online = false;
		}
		
		//subject to rollover damage, hmm
		if(shipRigidbody)
		{
			// Passes the full unshielded damage on with force multiplier 1; if the body's
			// Damageable is this same component, lastDamagedBy already equals damager and the call
			// returns at once.
			Damageable myRigidbodyDamageable= (Damageable) shipRigidbody.GetComponent(typeof(Damageable));
			if(myRigidbodyDamageable) myRigidbodyDamageable.ApplyDirectedDamage(damage,1f,damagePosition,damageDirection, damager);
		}
		damageThisSecond += damage;
	}
	
	public void ApplyImpactDamage (float damage, Vector3 damagePosition, GameObject damager) {
		
		if(lastDamagedBy == damager) return;
		lastDamagedBy = damager;
		
		
		if(online)
		{
			float damageProgress = damage;
			
			if(shields != null)
			{
				foreach (component_shield shield in shields)
				{
					if(shield.transform.parent)
						damageProgress = shield.ModifyDamage(damageProgress);
				}
			}
			
			// Damage falls off with distance from this object's position: 30 damage at 3 units
			// removes 10 hit points.
			hitPoints -= (damageProgress/Vector3.Distance(transform.position, damagePosition));
			
			if(shipRigidbody) damageProgress *= shipRigidbody.velocity.magnitude;
			
			// Strictly below zero here, so landing exactly on 0 raises no ZeroHealth.
			if(hitPoints < 0)
			{
				gameObject.SendMessage("ZeroHealth", SendMessageOptions.DontRequireReceiver);
				
				hitPoints = 0;
				
				online = false;
			}
		}
		
		damageThisSecond += damage;
	}
	
	public void ApplyDistributedDamage(ContactPoint contactPoint, float power, GameObject damager) {
	
		// This object and all its children with a Damageable, this one included, take the same
		// power at the contact point.
		foreach(Damageable damageable in GetComponentsInChildren(typeof(Damageable)))
			damageable.ApplyImpactDamage(power, contactPoint.point, damager);
	}
	
	public void ApplyRawDamage(float damage, Vector3 damagePosition, GameObject damager) {
		if(lastDamagedBy == damager) return;
		lastDamagedBy = damager;
		
		if(online)
		{
			float damageProgress = damage;
			
			foreach (component_shield shield in shields)
			{
				if(shield.transform.parent)
					damageProgress = shield.ModifyDamage(damageProgress);
			}
			
			hitPoints -= (damageProgress/Vector3.Distance(transform.position,damagePosition));
				
			if(hitPoints < 0)
			{
				gameObject.SendMessage("ZeroHealth", SendMessageOptions.DontRequireReceiver);
				
				hitPoints = 0;
				
				online = false;
			}
		}
		
		damageThisSecond += damage;
	}
	
	public void Update() {
	
		if(lastDamagedBy) lastDamagedBy = null;
		
		// Runs once every ProjectInfo.aiPollingSpeed seconds, adding deltaTime between runs.
		if(evaluationCounter > ProjectInfo.aiPollingSpeed)
		{
			
			float timeSinceDamage = Time.time - lastDamagedAt;
			dps += damageThisSecond;
			
			// Within 10 seconds of the last recorded hit, the running figure plus new damage is
			// divided by seconds since that hit: 0 plus 40 new damage, 2 seconds on, gives 20. Ten
			// quiet seconds reset it to 0.
			if(lastDamagedAt > 0 && timeSinceDamage < 10f) dps = dps/timeSinceDamage;
			else if (timeSinceDamage > 10f)
			{
				lastDamagedAt = 0;
				dps = 0;
			}
			
			// Only evaluations that saw damage move lastDamagedAt forward.
			if(damageThisSecond > 0) lastDamagedAt = Time.time;
			damageThisSecond = 0;
			
			evaluationCounter = 0;
		}
		
		else evaluationCounter += Time.deltaTime;
	}

	public void ResetHealth () {
		print("Resetting health on " + gameObject.name);
		// Restores hit points only; online is left as it is.
		hitPoints = maxHitPoints;
	}
	
	public void AddProtector (component_shield shield) {
		shields.Add(shield);
	}
	
	public int HitPercentage() {
		// The int cast truncates, and a maximum of zero or less reads as 100.
		return (int)(maxHitPoints <= 0 ? 100 : ((hitPoints/maxHitPoints)*100));
	}
	
	public float DPS() {
		return dps;
	}
	
	public bool HasHealth() {
		return hitPoints > 0 ? true : false;
	}
	
}

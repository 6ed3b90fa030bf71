/*
 * Fires a continuous beam: Update starts Fire when parented and idle with forceFire or autofire
 * set. Fire plays a charge sound, waits warmUpPeriod, collects powerUse through the ship, then
 * runs the beam for beamDuration seconds. Each frame FindEndPosition casts the ray, the line is
 * drawn to its end, damage is dealt in a sphere there, and one explosion object follows the hit;
 * the firing flag blocks overlapping shots.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class component_laserbattery: component_weapon 
{	
	public float blastRadius = 1;
	public float damagePerSecond = 150;
	public float warmUpPeriod = 2;
	public float beamDuration = 3;
	public float powerUse = 500;
	public float forceMultiplier = 1;
	
	public GameObject explosion;
	private GameObject specificExplosion;
	private Vector3 originalScale;
	
	public GameObject flare;
	public LineRenderer laser;
	public float laserOffsetSpeed = 1.0f;
	public Transform beamDestination;
	private Ray forwardRay;
	private Vector3 endPosition;
	private GameObject objectHit;
	public float gracePeriod;
	private float rayPenetration;
	
	private bool controlledByPlayer;
	
	public AudioClip soundStart;
	public AudioClip soundSustain;
	public AudioClip beamCharge;
	public AudioClip beamDown;
	
	public override void Start()
	{
		flare.active = false;			
	
		if (transform.root.gameObject.tag == ProjectInfo.playerFaction.ToString())
			controlledByPlayer = true;
	}
	
	public override void Update()
	{
		if (transform.parent)
		if (firing==false && forceFire==true)
			StartCoroutine(Fire());
		else
		if (firing==false && autofire==true)
			StartCoroutine(Fire());
	}
	
	public override IEnumerator Fire()
	{
		firing = true;

		audio.PlayOneShot(beamCharge);
		yield return new WaitForSeconds(warmUpPeriod);

		// wait for power
		float receivedPower = 0;		
		// Each pass asks only for the shortfall: with powerUse 500 and 300 granted, the next
		// request, a second later, is for 200.
		while (receivedPower < powerUse)
		{
			receivedPower += DrawPower(powerUse - receivedPower);
			
			if (receivedPower < powerUse)
				yield return new WaitForSeconds(1);
		}
		
		ResumeFiringSound();
		
		// now fire
		float timer = 0;
		// While neither fire flag is set the beam is hidden and the timer does not advance, so the
		// shot pauses instead of ending.
		while (timer < beamDuration)
		if (autofire==false && forceFire==false)
		{
			flare.active = false;
			laser.enabled = false;
	
			audio.Stop();
			
			if (specificExplosion)
				Destroy(specificExplosion);

			yield return null;
		}
		else
		{
			ResumeFiringSound();

			laser.enabled = true;
			flare.active = true;
			
			// Breaking here skips the rest of the duration and goes straight to the shutdown after
			// the loop.
			if (!transform.parent || !enabled)
				break;
		
			Vector3 rayOrigin = laser.transform.position;
			// The ray starts on the parent's z plane rather than the laser's own.
			rayOrigin.z = transform.parent.position.z;
			forwardRay = new Ray(rayOrigin, laser.transform.right);
		
			FindEndPosition();
			
			laser.SetPosition(0, rayOrigin);
			laser.SetPosition(1, endPosition);
		
			// While time is paused the beam is still drawn, but no damage is dealt and the timer
			// holds.
			if (Time.timeScale == 0)
			{
				audio.Stop();
				yield return null;
				continue;
			}
			
			ResumeFiringSound();

			laser.material.mainTextureOffset = new Vector2(Random.value, 1);
		
			float distanceToEndPosition = Vector3.Distance(rayOrigin, endPosition);	
			Vector2 textureScale = laser.material.mainTextureScale;
			// The texture repeats once per 25 units of beam, so a 50-unit beam tiles twice.
			textureScale.x = distanceToEndPosition / 25.0f;
			laser.material.mainTextureScale = textureScale;
		
			if (objectHit)
			{
				DealDamage(endPosition);

				// One explosion is reused: made on the first hit, then moved each frame and scaled
				// between half and one and a half of its original size.
				if (!specificExplosion)
				{
					specificExplosion = (GameObject)Instantiate(explosion, endPosition, Quaternion.identity);
					originalScale = specificExplosion.transform.localScale;
				}
				else
				{
					specificExplosion.transform.position = endPosition;
					specificExplosion.transform.localScale = originalScale * Mathf.Lerp(0.5f, 1.5f, SmoothRandom.Get(10));
				}
			}
		
			timer += Time.deltaTime;
		
			yield return null;
		}
		
		flare.active = false;
		laser.enabled = false;
		objectHit = null;

		audio.Stop();
		audio.PlayOneShot(beamDown);

		// Clearing the flag last lets Update start the next shot only after this cleanup.
		Destroy(specificExplosion);
		firing = false;
	}
	
	// how far will our beam go without hitting anything		
	public override void FindEndPosition()
	{
		RaycastHit raycastHit;
		
		Vector3 grace = forwardRay.GetPoint(gracePeriod); // start our ray this far from the gun
		// Only layers 9 and 14 stop the beam, within weaponRange of the grace point.
		if (Physics.Raycast(grace, forwardRay.direction, out raycastHit, weaponRange,
			(1 << 9) | (1 << 14)))
		{
			// if we hit ourselves, move the grace outwards
			if (raycastHit.collider.attachedRigidbody && raycastHit.collider.attachedRigidbody == collider.attachedRigidbody)
			{
				// When the ray hits this ship's own rigidbody, it starts again one unit past that
				// hit. gracePeriod drops this growth again once that ray is cast.
				float growth = Vector3.Distance(grace, raycastHit.point) + 1;
				gracePeriod += growth;
				FindEndPosition();
				gracePeriod -= growth;
			}			
			else
			{
				objectHit = raycastHit.transform.gameObject;
				
				// if we've hit something, find out how far forward it is in case we need an overrun
				if (objectHit)
				{
					// Casting back from the far end of range against only the hit collider finds
					// that collider's far side.
					Ray exitRay = new Ray(forwardRay.GetPoint(weaponRange), -forwardRay.direction);
					Collider objectCollider = raycastHit.collider;
					RaycastHit exitHit;
					// A collider reaching past the end of range is left there.
					if (!objectCollider.Raycast(exitRay, out exitHit, weaponRange))
						exitHit.point = exitRay.origin;
					
					// Penetration is half the collider's depth along the beam; later frames ease
					// toward the new depth, so 4 heading to 6 at deltaTime 0.02 becomes 4.04.
					if (rayPenetration == 0)
						rayPenetration = Vector3.Distance(raycastHit.point, exitHit.point) / 2;
					else
						rayPenetration = Mathf.Lerp(rayPenetration, 
									Vector3.Distance(raycastHit.point, exitHit.point) / 2, 
									Time.deltaTime);
				}
				
				endPosition = raycastHit.point + forwardRay.direction * rayPenetration;
			}
		}
		
		else
		{
			// A miss resets penetration so the next hit takes its depth directly.
			rayPenetration = 0;
			endPosition = forwardRay.GetPoint(weaponRange);

			if (specificExplosion)
				Destroy(specificExplosion);

			objectHit = null;
		}
	}
	
	public override void ResumeFiringSound()
	{
		// Checking isPlaying lets this be called every frame without restarting the sound.
		if (!audio.isPlaying)
		{
			audio.PlayOneShot(soundStart);
			audio.Play();
		}
	}
	
	public override void DealDamage(Vector3 fromPoint)
	{
		Damageable thisHit = null;
		// Layer 11 is excluded from the overlap, and of the rest only layers 9, 14 and 15 take
		// damage.
		foreach (Collider hitObject in Physics.OverlapSphere(fromPoint, blastRadius, ~(1 << 11))) 
			switch (hitObject.gameObject.layer)
			{
			case 9:
			case 14:	
			case 15:
				thisHit = (Damageable)hitObject.GetComponent(typeof(Damageable));
				Vector3 hitDirection;

				if (rigidbody)
					hitDirection = rigidbody.velocity.normalized;
				else
					hitDirection = (hitObject.gameObject.transform.position - transform.position).normalized;
				if (thisHit)
					thisHit.ApplyDirectedDamage(damagePerSecond * Time.deltaTime, forceMultiplier, transform.position, hitDirection, gameObject);
				break;
			}
	}	
	
	public override float DrawPower(float request)
	{
		return ship.RequestPower(request);
	}
	
	public override void Main() {}
}

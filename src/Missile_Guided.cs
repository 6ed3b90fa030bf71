/*
 * Homing missile that turns its local x-axis toward a target in the XY plane and accelerates along
 * it. Update runs the inherited lifetime countdown, steers toward specificTarget, sets velocity
 * from originalVelocity.x and starts ScanForTargets when none is running. The scan waits, then
 * picks the nearest collider ahead that is not its own hull and notifies it. The scanning flag is
 * what keeps a single scan coroutine alive at a time.
 */
using System.Collections;
using UnityEngine;

public class Missile_Guided : Missile
{
	public float scanSoOften     = 1.0f;
	public float scannerRadius   = 50.0f;
	public float fidelity        = 0.9f;

	private GameObject specificTarget;
	private bool scanning        = false;

	// delay before scanning, to provide a 'more human' response to attackers (it basically didn't see the attack)
	public float delayBeforeFirstScan  = 1.0f;

	/// <summary>
	/// Missile.Initialize sets the hull, team tag and a starting forward speed of at least speed
	/// before the target is stored and told of the missile.
	/// </summary>
	public override void Initialize(Transform originatingHull, GameObject target)
	{
		base.Initialize(originatingHull, target);

		specificTarget = target;
		target.SendMessage("IncomingMissile", this, SendMessageOptions.DontRequireReceiver);
	}

	public override void Update()
	{
		base.Update();

		// Without a hull nothing steers or moves the missile here, though the lifetime countdown
		// above still runs.
		if( !hull ) return;

		if(!scanning)
			StartCoroutine(ScanForTargets());

		if( specificTarget )
		{
			// Crossing with -forward turns the target direction a quarter turn in the XY plane,
			// and using that as the up vector makes local x face the target, e.g. a target along
			// +x gives up (0,1,0) and the identity rotation.
			Vector3 cross = Vector3.Cross(specificTarget.transform.position - transform.position, -Vector3.forward);

			// .. and looks that quaternion in Slerp fashion
			Quaternion targetRotation = Quaternion.LookRotation(Vector3.forward, cross);

			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * modifiedRotationSpeed);
			Vector3 eulerAngles = transform.eulerAngles;
			// Zeroing yaw keeps the missile flat in the XY plane after the slerp.
			eulerAngles.y = 0;
			transform.eulerAngles = eulerAngles;
		}

		rigidbody.velocity   = transform.TransformDirection( new Vector3(originalVelocity.x, 0, 0) );
		// Speed grows by a fraction per second, e.g. 20 at acceleration 0.5 over a 0.02 s frame
		// becomes 20.2, then is capped at maxSpeed.
		originalVelocity.x  *= 1 + Time.deltaTime * acceleration;

		if( originalVelocity.x > maxSpeed )
			originalVelocity.x = maxSpeed;
	}

	public IEnumerator ScanForTargets()
	{
		scanning = true;

		// The first-scan delay applies only when launched with a target, and is cleared after one
		// wait.
		if( delayBeforeFirstScan > 0 && specificTarget )
		{
			yield return new WaitForSeconds(delayBeforeFirstScan);
			delayBeforeFirstScan = 0;
		}

		yield return new WaitForSeconds(scanSoOften);

		float minDistance          = 100000000000;

		// The sphere is centred scannerRadius ahead along local x, so it touches the missile and
		// reaches 2 * scannerRadius forward.
		Collider[] hitColliders    = Physics.OverlapSphere(transform.position + (transform.right * scannerRadius), scannerRadius, ProjectInfo.weaponObjectMask);

		// When the sphere finds nothing, the target is dropped with chance 1 - fidelity, e.g. 0.9
		// gives a 10% chance per empty scan.
		if( hitColliders.Length > 0 )
		{
			Collider closest           = null;

			for(int index = 0; index < hitColliders.Length; index++)
			{
				// filter out this ship
				if( !hull )
					continue;

				if( hitColliders[index].attachedRigidbody == hull.rigidbody )
					continue;

				// filter any objects from the same team
				if( friendlyProtection > 0 && gameObject.tag == hitColliders[index].transform.root.gameObject.tag )
					continue;

				// acquire the closest
				float distance    = Vector3.Distance(hitColliders[index].transform.position, transform.position);
				if( distance < minDistance )
				{
					minDistance = distance;
					closest     = hitColliders[index];
				}
			}

			if( closest && closest != specificTarget )
			{
				Rigidbody targetRigidbody = closest.attachedRigidbody;
				Transform targetParent    = null;

				if( targetRigidbody )
					targetParent = targetRigidbody.transform.parent;

				// The notice goes to the parent of the target's rigidbody; a target without one is
				// still adopted.
				if( targetParent )
					targetParent.SendMessage("IncomingMissile", this, SendMessageOptions.DontRequireReceiver);

				specificTarget = closest.gameObject;
			}
		}
		else if( Random.value > fidelity )
			specificTarget = null;

		// Clearing the flag lets the next Update start another scan.
		scanning = false;
	}
}

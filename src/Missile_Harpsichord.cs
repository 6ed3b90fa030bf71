/*
 * Missile that keeps its launch speed fixed and turns its local x-axis toward one target, using
 * the same XY-plane steering as the guided missile but never rescanning or accelerating.
 */
using UnityEngine;

public class Missile_Harpsichord : Missile
{
	protected Transform target;
	private float originalSpeed;

	public override void Initialize(Transform originatingHull, GameObject originalTarget)
	{
		// This is the single-argument Munition version, so originalSpeed is the launching hull's
		// speed and originalVelocity stays unset.
		base.Initialize(originatingHull);

		target = originalTarget.transform;
		originalSpeed = rigidbody.velocity.magnitude;
	}

	public override void Update()
	{
		base.Update();

		if( target )
		{
			rigidbody.velocity = transform.TransformDirection( new Vector3(originalSpeed, 0, 0) );

			Vector3 cross = Vector3.Cross(target.position - transform.position, -Vector3.forward);

			// .. and looks that quaternion in Slerp fashion
			Quaternion targetRotation = Quaternion.LookRotation(Vector3.forward, cross);

			// rotationSpeed was already scaled by the random factor in Missile.Start, so turn
			// rates differ per missile.
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
			Vector3 eulerAngles = transform.eulerAngles;
			eulerAngles.y = 0;
			transform.eulerAngles = eulerAngles;
		}
		else
			print("no target " + Time.time);
	}
}

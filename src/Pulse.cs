using System.Collections;
using UnityEngine;

public class Pulse : Munition
{
	public float volatility       = 0.3f;
	public float startingSpeed;
	public float range            = 5;
	private float modifiedRange;

	public override void Initialize(Transform originatingHull)
	{
		base.Initialize(originatingHull);

		// Lifetime in seconds is range scaled to 85-100%.
		modifiedRange           = range * Random.Range(0.85f, 1.0f);
		rigidbody.velocity      = hull.rigidbody.velocity;	

		// the Vector created isn't very sensical without the weird rotation on it
		// allows us to multiply it straight out of the box
		Vector3 startingVelocity = new Vector3(startingSpeed, 0, 0);

		// Adds launch speed along local x on top of the hull velocity inherited above.
		rigidbody.velocity += transform.TransformDirection(startingVelocity);

		// otherise the bullet is removed after traveling its range
		StartCoroutine("Lifecycle");
	}

	public void FixedUpdate()
	{
		// A constant thrust along local x each physics step, so the pulse keeps speeding up.
		rigidbody.AddForce(transform.right * speed);
	}

	public void OnTriggerStay(Collider hitCollider)
	{
		// there's a chance that explosion reaches out to parent before the 'Initialize' method exists to 
		// assign the hull; pre-empt this by assuming that its own transform is the hull
		if( !hull )
			hull = transform;

		// standard layer checks
		int layer      = hitCollider.gameObject.layer;
		if( layer == 13
		  || layer == 2
		  || layer == 10
		  || layer == 8)
			return;

		if(  hitCollider.attachedRigidbody && hitCollider.attachedRigidbody == hull.rigidbody )
			return;

		if( hitCollider.gameObject.layer == 11 )
		{
			// Only enemy-tagged layer 11 munitions are countered; both sides then detonate.
			if( (hitCollider.gameObject.tag != gameObject.tag) && (Random.value < countervolatility) )
			{
				hitCollider.SendMessage("Counter", this, SendMessageOptions.DontRequireReceiver);
				Explode();
			}
		}
		else if(Random.value < volatility)
			Explode();
	}

	public IEnumerator Lifecycle()
	{
		yield return new WaitForSeconds(modifiedRange);
		Destroy(gameObject);
	}
}

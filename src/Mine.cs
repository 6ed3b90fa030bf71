/*
 * Mine munition that fires the inherited Explode, with chance volatility per physics step, while a
 * collider stays in its trigger, ignoring layers 13, 2 and 8, indestructible tags and its own
 * hull.
 */
using UnityEngine;

public class Mine : Munition
{
	public float rotationSpeed    = 1.0f;
	public float volatility       = 0.3f;
	public float range            = 7.0f;

	public void OnTriggerStay(Collider otherCollider)
	{
		// standard layer checks
		if(  otherCollider.gameObject.layer == 13
		  || otherCollider.gameObject.layer == 2
		  || otherCollider.gameObject.layer == 8
		  || otherCollider.gameObject.tag == "indestructible")
			return;

		if( hull && otherCollider.attachedRigidbody && otherCollider.attachedRigidbody == hull.rigidbody )
			return;

		if( Random.value < volatility )
			Explode();
	}
}

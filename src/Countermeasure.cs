using System.Collections;
using UnityEngine;

public class Countermeasure : Munition
{
	public float volatility       = 0.3f;
	public float range            = 5;
	public float startingSpeed;
	private float modifiedRange;

	public override void Initialize(Transform originatingHull)
	{
		base.Initialize(originatingHull);

		modifiedRange = range * Random.Range(0.85f, 1.0f);
		rigidbody.velocity      = hull.rigidbody.velocity;	

		// the Vector created isn't very sensical without the weird rotation on it
		// allows us to multiply it straight out of the box
		Vector3 startingVelocity = new Vector3(startingSpeed, 0, 0);

		rigidbody.velocity += transform.TransformDirection(startingVelocity);

		// otherise the bullet is removed after traveling its range
		StartCoroutine("Lifecycle");
	}

	public void FixedUpdate()
	{
		rigidbody.AddForce(transform.right * speed);
	}

	public void OnTriggerStay(Collider hitCollider)
	{
		// Layer 11 munitions in contact may be countered each step; the countermeasure itself
		// survives this.
		if( hitCollider.gameObject.layer == 11 )
			if(Random.value < volatility)
				hitCollider.SendMessage("Counter", this, SendMessageOptions.DontRequireReceiver);

		// On layers 9 or 10 it removes itself without splash damage, unlike Explode.
		if( hitCollider.gameObject.layer == 9 || hitCollider.gameObject.layer == 10 )
			if(Random.value < volatility)
			{
				if( explosion )
					Instantiate(explosion, transform.position, Quaternion.identity);

				Destroy( gameObject );
			}
	}

	public IEnumerator Lifecycle()
	{
		yield return new WaitForSeconds(modifiedRange);
		Destroy(gameObject);
	}
}

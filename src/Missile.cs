using UnityEngine;

public class Missile : Munition
{
	public float friendlyProtection = 3f;

	public float rotationSpeed      = 1.0f;
	protected float modifiedRotationSpeed;   // modified to appear more chaotic. spacial lag FTW
	public float volatility         = 0.3f;
	public float range              = 7.0f;

	public Trail trail;

	private float lifeTime;
	protected Vector3 originalVelocity;

	public void Start()
	{
		// Lifetime in seconds is range scaled to 75-100%, e.g. range 7 gives 5.25 to 7 seconds.
		lifeTime     = range * Random.Range(0.75f, 1.0f);
		// The random factor is written back into rotationSpeed as well as into
		// modifiedRotationSpeed.
		modifiedRotationSpeed = rotationSpeed *= Random.Range(0.75f, 1.0f);
	}

	public virtual void Initialize(Transform originatingHull, GameObject target)
	{
		hull = originatingHull;

		gameObject.tag = hull.root.tag;

		if( !rigidbody )
			return;

		originalVelocity = originatingHull.rigidbody.velocity;

		// Launch speed is at least speed, so a slow or reversing ship still gives the missile its
		// minimum forward velocity.
		if( originalVelocity.x < speed )
			originalVelocity.x = speed;
	}

	public virtual void Update()
	{
		lifeTime        -= Time.deltaTime;

		if( lifeTime < 0 )
			Explode();

		if( friendlyProtection > 0 )
			friendlyProtection -= Time.deltaTime;
	}

	public void OnTriggerStay(Collider otherCollider)
	{
		// Ignores contacts until Initialize has set the hull.
		if( !hull ) return;

		// standard layer checks
		int layer = otherCollider.gameObject.layer;
		if( layer == 13
		  || layer == 11
		  || layer == 2
		  || layer == 8
		  || otherCollider.gameObject.tag == "indestructible")
			return;

		if( otherCollider.attachedRigidbody && otherCollider.attachedRigidbody == hull.rigidbody )
			return;

		// there's a chance that otherColider is actually part of the same ship
		// ... which is a problem because the missile will fly erratically as 
		// it recalculates trajectory due to the changing velocity of the ship.
		// ... this small block rectifies that problem
		if( friendlyProtection > 0 )
		{
			string targetTag       = null;
			Transform targetRoot   = otherCollider.transform.root;

			if( targetRoot )
				targetTag = targetRoot.gameObject.tag;

			// While protection lasts, anything whose root shares this missile's team tag is
			// ignored.
			if( targetTag == gameObject.tag )
				return;
		}

		if(Random.value < volatility) 
			Explode();
	}

	public void DetachTrail()
	{
		if( trail && trail.transform.parent )
		{
			trail.transform.parent = null;
			trail.StartCoroutine(trail.FadeOut());
		}
	}

	public override void Explode()
	{
		base.Explode();

		DetachTrail();
	}

	public override void Counter(Munition otherMunition)
	{
		// Only munitions from a different hull counter this missile.
		if( otherMunition.hull != hull )
		{
			DetachTrail();
			Explode();
		}
	}
}

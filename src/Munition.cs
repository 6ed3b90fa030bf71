/*
 * Base munition for missiles, mines, pulses and countermeasures. Initialize binds it to a
 * launching hull, copying that hull's root tag and velocity; Explode spawns a scaled effect,
 * damages Damageable components near the blast and destroys the munition. Counter lets another
 * munition set off that explosion by chance.
 */
using UnityEngine;

public class Munition : MonoBehaviour
{
	public float power                 = 10.0f;
	public float speed                 = 20.0f;
	public float acceleration          = 0.5f;
	public float maxSpeed              = 30.0f;

	[HideInInspector]
	public float forceMultiplier       = 1.5f;

	public float splash                = 1.5f;

	public float countervolatility     = 0.3f;

	[System.NonSerialized]
	public Transform hull;

	// explosion

	public GameObject explosion;
	public float explosionSize = 1.0f;
	protected object explosionInstance;

	public virtual void Initialize(Transform originatingHull)
	{
		hull = originatingHull;

		// The copied tag is what subclasses and scanners compare to tell teams apart.
		gameObject.tag = hull.root.tag;

		if( !rigidbody )
			return;

		rigidbody.velocity = originatingHull.rigidbody.velocity;
	}

	public virtual void Explode()
	{
		if( explosion )
		{
			explosionInstance = Instantiate(explosion, transform.position, Quaternion.identity);
			((GameObject)explosionInstance).transform.localScale = new Vector3(explosionSize, explosionSize, explosionSize);
		}

		Damageable healthComponent = null;

		// splash damage, on every layer but 11
		Collider[] subjects = Physics.OverlapSphere(transform.position, splash, -2049);
		for(int iObject = 0; iObject < subjects.Length; iObject++)
		{
			// Only layers 9, 14 and 15 take splash damage; everything else the sphere finds is
			// skipped.
			switch( subjects[iObject].gameObject.layer )
			{
				case 9:
				case 14:
				case 15:
					break;
				default:
					continue;
			}

			Collider subject          = subjects[iObject];

			Rigidbody subjectBody = subject.attachedRigidbody;

			// check to see if the rigidbodies are in fact the same object - if they are, friendly fire can occur
			if( rigidbody && subjectBody == hull.rigidbody )
			{
				print("munition explosion is not harming own ship at " + Time.time);
				continue;
			}

			healthComponent = subject.GetComponent<Damageable>();

			// in case it actually hit a compartment instead of a pure hull
			if( !healthComponent && subjectBody )
				healthComponent = subject.attachedRigidbody.GetComponent<Damageable>();

			Vector3 targetDirectionSum   = new Vector3(0, 0, 0);
			if( rigidbody )
				targetDirectionSum = rigidbody.velocity.normalized;

			// The push direction adds the munition's heading to the direction toward the subject
			// without renormalizing, e.g. moving along +x with a subject straight above gives (1,
			// 1, 0); without a rigidbody only the direction to the subject is used.
			Vector3 targetDirection      = targetDirectionSum + ( subject.gameObject.transform.position - transform.position ).normalized;

			if( healthComponent )
				healthComponent.ApplyDirectedDamage(power, forceMultiplier, transform.position, targetDirection, gameObject);
		}

		// The munition is destroyed even when no explosion prefab is set.
		Destroy(gameObject);
	}

	public virtual void Counter(Munition otherMunition)
	{
		// Each call is a fresh roll, so a munition countered repeatedly grows more likely to
		// explode.
		if( Random.value < countervolatility )
			Explode();
	}

	public void Contact(Collider subject)
	{
	}
}

/*
 * Runs a flak burst: emission stops after lifeTime seconds and the object is destroyed one
 * lifeTime later, while layer-11 objects inside the trigger may be exploded, with chance
 * volatility each physics step.
 */
using System.Collections;
using UnityEngine;

public class FlakExplosion : MonoBehaviour
{
	public float lifeTime    = 1.0f;
	public float volatility  = 0.7f;

	public ParticleEmitter emitter;

	public IEnumerator Start()
	{
		yield return new WaitForSeconds(lifeTime);

		emitter.emit  = false;

		yield return new WaitForSeconds(lifeTime*1);

		Destroy(gameObject);
	}

	public void OnTriggerStay(Collider otherCollider)
	{
		if( otherCollider.gameObject.layer == 11 && Random.value < volatility )
			otherCollider.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
	}
}

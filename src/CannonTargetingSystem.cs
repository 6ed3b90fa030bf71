using UnityEngine;

// independent algorithm from the rest of the targeting systems
// each cannon acts independently from weapongroups
public class CannonTargetingSystem : TargetingSystem
{
	public bool shouldFire;

	private float gracePeriod = 0.0f;

	public void Update()
	{
		if(!hostComponent) return;
		if(ProjectInfo.docked) return;

		// Runs targeting only once per aiPollingSpeed seconds instead of every frame.
		if(evaluationCounter > ProjectInfo.aiPollingSpeed)
		{
			EvaluateTargets();
			evaluationCounter = 0;
			return;
		}

		evaluationCounter += Time.deltaTime;
	}

	public void EvaluateTargets()
	{
		RaycastHit hit;

		// in the event the targeting system hits the same ship, add a grace period
		// ... this isn't very clean; since the gun system doesn't lead targets, friendly fire doesn't become a hindrance to performance
		Vector3 position = transform.position + (transform.right * gracePeriod);

		// Mask 512 is layer 9 only.
		if(Physics.Raycast(position, transform.right, out hit, hostComponent.weaponRange, 512) )
		{
			if( hostComponent.collider && hit.collider.attachedRigidbody && hit.collider.attachedRigidbody == hostComponent.collider.attachedRigidbody )
			{
				// When the ray hits its own ship, the start point moves past the hit plus 1 and
				// the cast repeats; gracePeriod is never reset, so it carries over to later
				// checks.
				gracePeriod += Vector3.Distance(position, hit.point) + 1.0f;
				EvaluateTargets();
				return;
			}
			else
			if( hit.collider.transform.root.gameObject.tag == transform.root.gameObject.tag)
				shouldFire = false;
			else
				shouldFire = true;
		}
		else
			shouldFire = false;

		hostComponent.ToggleFiring(shouldFire);
	}
}

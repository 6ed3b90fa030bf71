/*
 * Spins the object every frame around rotationAxis at a per-instance speed fixed in Start, and
 * MultiplySpeed scales that speed.
 */
using UnityEngine;

[System.Serializable]
public class RotateSlowly : MonoBehaviour {
	
	public float rotationSpeed = 1.0f;
	public Vector3 rotationAxis = Vector3.up;
	public float randomness = 0f;
	private float uniqueRotationSpeed = 0;
	
	public virtual void Start () {
		// A zero axis is replaced with a random axis whose components each fall between 0 and 1.
		if (rotationAxis == Vector3.zero) rotationAxis = new Vector3(Random.value, Random.value, Random.value);
		// randomness sets the low end of the range; for example, 0.5 with a speed of 2 gives
		// between 1 and 2.
		uniqueRotationSpeed = Random.Range(randomness,1) * rotationSpeed;
	}
	
	public virtual void Update () {
		transform.Rotate(rotationAxis * Timer.deltaTime * uniqueRotationSpeed);
	}
	
	public virtual void MultiplySpeed (float factor) {
		uniqueRotationSpeed *= factor;
	}
}

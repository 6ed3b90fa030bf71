/*
 * Pushes nearby rigidbodies away after a configurable delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class Explosion : MonoBehaviour
{
	public float radius = 5f;

	public float power = 10f;

	public float timer;

	public virtual IEnumerator Start()
	{
		Vector3 position = transform.position;
		Collider[] colliders = Physics.OverlapSphere(position, radius);
		// Colliders are gathered before the wait, so only those inside the radius at spawn are
		// pushed; any destroyed during the wait are skipped by the null check.
		yield return new WaitForSeconds(timer);
		for (int i = 0; i < colliders.Length; i++)
		{
			Collider hit = colliders[i];
			if (!hit)
			{
				continue;
			}
			Debug.Log("Hit! " + Time.time);
			if (hit.attachedRigidbody && !hit.isTrigger)
			{
				// Triggers and colliders without a rigidbody are left alone; 3 is the upward
				// modifier passed to AddExplosionForce.
				hit.attachedRigidbody.AddExplosionForce(power, position, radius, 3f);
			}
		}
	}

	public virtual void Main()
	{
	}
}

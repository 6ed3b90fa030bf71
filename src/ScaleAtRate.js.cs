/*
 * Grows an effect from a tiny scale to a random size based on a hull's bounds, then shrinks it
 * away and destroys it, drifting it along travelDirection throughout. Start sets the tiny scale
 * that the Scale coroutine grows from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class ScaleAtRate : MonoBehaviour
{
	public float speed = 1f;

	public float speedExaggeration = 2f;

	public float travelDistance = 10f;

	public Vector3 travelDirection = Vector3.right;

	public virtual void Start()
	{
		transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
	}

	public virtual IEnumerator Scale(Transform hull, float scaleVariation)
	{
		// The target size is 3.5 times the hull bounds' diagonal, times a random factor up to
		// scaleVariation, e.g. diagonal 2 and variation 1.5 give a value between 7 and 10.5.
		float size = 3.5f * Vector3.Distance(hull.renderer.bounds.min, hull.renderer.bounds.max);
		float scaleToSize = UnityEngine.Random.Range(size, size * scaleVariation);
		float currentScale = transform.localScale.x;
		float scaleVelocity = 0f;
		float scale;
		while (currentScale < scaleToSize)
		{
			// Aiming 0.02 past the target lets SmoothDamp actually reach it, so the growth loop
			// ends.
			scale = Mathf.SmoothDamp(transform.localScale.x, scaleToSize + 0.02f, ref scaleVelocity, Time.deltaTime * speed / speedExaggeration * 1.8f);
			transform.localScale = new Vector3(scale, scale, scale);
			if (travelDistance > 0f)
			{
				transform.Translate(travelDirection * Time.deltaTime * speed * travelDistance);
			}
			currentScale = transform.localScale.x;
			yield return null;
		}
		// The shrink loop reuses the velocity left over from growth and stops at 0.05, then the
		// object waits half a second before it is destroyed.
		while (currentScale > 0.05f)
		{
			scale = Mathf.SmoothDamp(transform.localScale.x, 0f, ref scaleVelocity, Time.deltaTime * speed * speedExaggeration / 2f);
			transform.localScale = new Vector3(scale, scale, scale);
			if (travelDistance > 0f)
			{
				transform.Translate(travelDirection * Time.deltaTime * speed * travelDistance);
			}
			currentScale = transform.localScale.x;
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void Main()
	{
	}
}

/*
 * Exhaust trail that, once detached, lives for its TrailRenderer's time so the last segment fades
 * before the object is destroyed.
 */
using System.Collections;
using UnityEngine;

public class Trail : MonoBehaviour
{
	private TrailRenderer trailRenderer;

	public void Awake()
	{
		trailRenderer = GetComponent<TrailRenderer>();
	}

	public IEnumerator FadeOut()
	{
		yield return new WaitForSeconds(trailRenderer.time);

		Destroy(gameObject);
	}

	public TrailRenderer GetRenderer()
	{
		return trailRenderer;
	}
}

/*
 * Shrinks an impact sphere on every axis by scaleSpeed per second while fading its _TintColor
 * alpha, then destroys it once its x scale drops below 0.1.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class EnergyImpact : MonoBehaviour
{
	public float scaleSpeed = 1.0f;

	private float colorSpeed = 1.0f;

	public void Awake()
	{
		// The fade rate is one over the starting scale, e.g. scale 2 loses 0.5 alpha per second.
		colorSpeed = 1 / transform.localScale.x;
	}

	public void Update()
	{
		float scaler = Time.deltaTime * scaleSpeed;

		transform.localScale      -= new Vector3(scaler, scaler, scaler);

		Color color = renderer.material.GetColor("_TintColor");
		color.a -= Time.deltaTime * colorSpeed;
		renderer.material.SetColor("_TintColor", color);

		if( transform.localScale.x < 0.1f )
			Destroy(gameObject);
	}
}

/*
 * Draws a sensor's detection area as a tinted mesh and passes trigger contacts to the owning
 * component_sensor. Start picks a translucent red tint for ships outside the player's faction and
 * green otherwise, and keeps it as the colour to fade back to. When no fade is running, Update
 * fades the field out while the sensor's object sits on hidden layer 15 and fades it in when it
 * leaves that layer. The shared fading flag keeps Update and OnBecameVisible from starting a
 * second fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SensorField : MonoBehaviour
{
	public component_sensor sensor;

	private MeshFilter meshFilter;
	
	private Color originalColor;

	private bool fading;

	public SensorField()
	{
		originalColor = Color.black;
	}

	public virtual void Start()
	{
		// Without a renderer, meshFilter stays unset and originalColor stays black.
		if (!renderer)
		{
			return;
		}
		meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		if (sensor.GetShipInfo() && sensor.GetShipInfo().tag != ProjectInfo.playerFaction.ToString())
		{
			Color shipColor = Color.red;
			shipColor.a = 0.2f;
			VERTEXCOLORSET.Set(meshFilter, shipColor);
			originalColor = shipColor;
		}
		else
		{
			Color shipColor = Color.green;
			shipColor.a = 0.2f;
			VERTEXCOLORSET.Set(meshFilter, shipColor);
			originalColor = shipColor;
		}
	}

	public virtual void OnTriggerEnter(Collider collision)
	{
		sensor.Contact(collision);
	}

	public virtual void OnTriggerExit(Collider collision)
	{
		if (sensor)
		{
			sensor.LostContact(collision);
		}
	}

	public virtual void OnBecameVisible()
	{
		// A fade already running is left to finish, as in Update.
		if (fading)
		{
			return;
		}
		Color newColor = originalColor;
		newColor.a = 0;
		VERTEXCOLORSET.Set(meshFilter, newColor);
		StartCoroutine_Auto(FadeIn());
	}

	public virtual IEnumerator FadeIn()
	{
		if (!renderer)
		{
			yield break;
		}
		yield return null;
		renderer.enabled = true;
		fading = true;
		Color currentColor = VERTEXCOLORSET.Get(meshFilter);
		while (currentColor.a < 0.2f)
		{
			// The target of 0.25 lies above the 0.2 stop, so alpha crosses 0.2 in finite time. For
			// example, from alpha 0 with Timer.deltaTime * 3 = 0.05, the first frame gives 0.0125.
			float lerp = Mathf.Lerp(currentColor.a, 0.25f, Timer.deltaTime * 3);
			Color newColor = currentColor;
			newColor.a = lerp;
			VERTEXCOLORSET.Set(meshFilter, newColor);
			currentColor = newColor;
			yield return null;
		}
		fading = false;
		yield break;
	}
	
	public virtual IEnumerator FadeOut()
	{
		if (!renderer)
		{
			yield break;
		}
		Color currentColor = VERTEXCOLORSET.Get(meshFilter);
		fading = true;
		while (currentColor.a > 0)
		{
			// The target sits just below zero so alpha actually passes 0 and the loop can end.
			float lerp = Mathf.Lerp(currentColor.a, -0.05f, Timer.deltaTime * 3);
			Color newColor = currentColor;
			newColor.a = lerp;
			VERTEXCOLORSET.Set(meshFilter, newColor);
			currentColor = newColor;
			yield return null;
		}
		renderer.enabled = false;
		fading = false;
		yield break;
	}

	public virtual IEnumerator FadeOutAndDisable()
	{
		StartCoroutine("FadeOut");
		print("TURNING SENSORFIELD OFF " + Time.time);
		// StartCoroutine runs FadeOut up to its first yield, so fading is already true here. With
		// no renderer, FadeOut exits at once, fading stays false, and the object is deactivated
		// immediately.
		while (fading)
		{
			yield return null;
		}
		gameObject.active = false;
		yield break;
	}

	public virtual void Update()
	{
		// Resetting the rotation every frame keeps the field aligned to the world while the parent
		// turns.
		transform.rotation = Quaternion.identity;
		if (!fading)
		{
			if (sensor.gameObject.layer == 15 && renderer && renderer.enabled)
			{
				StartCoroutine_Auto(FadeOut());
			}
			else if (sensor.gameObject.layer != 15 && renderer && !renderer.enabled)
			{
				StartCoroutine_Auto(FadeIn());
			}
		}
	}

	public virtual void Main()
	{
	}
}

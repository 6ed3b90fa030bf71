/*
 * Base behaviour for clickable scene objects. It keeps a selected flag, reports each click to a
 * Selector, and hides an object by moving its GameObject to layer 15, then restores the layer
 * recorded in Awake. Most other members are empty or default-returning virtual hooks that
 * subclasses override, so callers can treat any selectable object the same way.
 */
using System;
using UnityEngine;

[Serializable]
public class SelectableObject : MonoBehaviour
{
	private int originalLayer;
	
	protected bool selected;
	
	public float fadeOutConstant;

	public SelectableObject()
	{
		fadeOutConstant = 10f;
	}

	public virtual void Awake()
	{
		// Awake must run before ToggleVisibility(true); otherwise the restore writes the int
		// default, layer 0.
		originalLayer = gameObject.layer;
	}

	public virtual void ClickDown(Selector selector)
	{
		// While docked the flag is left unchanged, but the selector is still told about the click.
		if (!ProjectInfo.docked && !selected)
		{
			selected = true;
		}
		selector.SelectNewObject(transform, null);
	}

	public virtual void ClickUp()
	{
	}

	public virtual void Deselect(Selector selector)
	{
		selected = false;
	}

	public virtual void ToggleVisibility(bool status)
	{
		if (!status)
		{
			// SensorField and ShipInfo also test for layer 15 to tell whether an object is hidden.
			gameObject.layer = 15;
		}
		if (status)
		{
			gameObject.layer = originalLayer;
		}
	}

	public virtual bool IsSelected()
	{
		return selected;
	}

	public virtual void Start()
	{
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void FixedUpdate()
	{
	}

	public virtual System.Collections.IEnumerator DoubleClick()
	{
		yield break;
	}

	public virtual void PowerUp()
	{
	}

	public virtual void PowerDown()
	{
	}

	public virtual void DrawRegularPower()
	{
	}

	public virtual void CheckForDamage()
	{
	}

	public virtual void ZeroHealth()
	{
	}

	public virtual void ResetHealth()
	{
	}

	public virtual bool Place()
	{
		return false;
	}

	public virtual bool Controllable()
	{
		return false;
	}

	public virtual ComponentManager GetManager()
	{
		return null;
	}

	public virtual ShipInfo GetShipInfo()
	{
		return null;
	}

	public virtual string GetAlertStatus()
	{
		return null;
	}

	public virtual Color GetAlertLevel()
	{
		return Color.clear;
	}

	public virtual void SetAlertLevel(Color level)
	{
	}

	public virtual void SetAlertStatus(string status)
	{
	}

	public virtual GameObject GetControls()
	{
		return null;
	}

	public virtual FleetAI GetAI()
	{
		return null;
	}

	public virtual ShipAI GetShipAI()
	{
		return null;
	}

	public virtual void Main()
	{
	}
}

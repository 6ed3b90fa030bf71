/*
 * Removes an asteroid when its health reaches zero by spawning an explosion sized to its collider.
 * It also shows or hides the asteroid's renderer according to how many player-faction sensors
 * currently watch it. Start pins movement to the XY plane. AddWatcher and RemoveWatcher share the
 * watcher count, and both change it only for sensors whose root object carries the player faction
 * tag.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class AsteroidDestructor : MonoBehaviour
{
	public int numberOfWatchers;

	private bool alreadyRenderer;

	public virtual void Start()
	{
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
	}

	public virtual void ZeroHealth()
	{
		float size;
		float width = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(collider, "bounds"), "size"), "x"));
		float height = RuntimeServices.UnboxSingle(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(collider, "bounds"), "size"), "y"));
		if (width > height)
		{
			size = width;
		}
		else
		{
			size = height;
		}
		// The explosion is scaled uniformly to the larger of the collider's width and height times
		// 1.2, e.g. width 10 and height 6 give 12.
		size *= 1.2f;
		GameObject explosion = Instantiate(ProjectInfo.shipExplosion, transform.position, transform.rotation) as GameObject;
		EnergyImpact energyImpact = explosion.GetComponent(typeof(EnergyImpact)) as EnergyImpact;
		energyImpact.transform.localScale = new Vector3(size, size, size);
		energyImpact.transform.rotation = Quaternion.identity;
		UnityEngine.Object.Destroy(transform.gameObject);
	}

	public virtual void AddWatcher(component_sensor sensor)
	{
		alreadyRenderer = true;
		if (sensor.transform.root.gameObject.tag == ProjectInfo.playerFaction.ToString())
		{
			renderer.enabled = true;
			numberOfWatchers++;
		}
	}

	public virtual void RemoveWatcher(component_sensor sensor)
	{
		if (sensor.transform.root.gameObject.tag == ProjectInfo.playerFaction.ToString())
		{
			numberOfWatchers--;
			// The renderer stays visible while any player-faction watcher remains and is hidden
			// once the count falls below one.
			if (numberOfWatchers < 1)
			{
				renderer.enabled = false;
			}
		}
	}

	public virtual void Main()
	{
	}
}

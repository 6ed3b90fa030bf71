/*
 * When the player's collider enters, this removes any earlier pointer and opens an event dialog
 * that calls RemoveMe back. RemoveMe may set a new objective, then shows the next pointer, flips
 * another event object on or off and destroys the zone.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class DullEventZone : MonoBehaviour
{
	public string titleName;

	public string changeObjectiveTo = string.Empty;

	public GameObject toggleOtherEvent;

	public GameObject previousPointer;

	public GameObject tutorialPointer;

	public virtual void OnTriggerEnter(Collider target)
	{
		if (previousPointer)
		{
			UnityEngine.Object.Destroy(previousPointer);
		}
		// Only an object on layer 9 named "collider" whose parent has the player faction tag opens
		// the dialog; any other entry still removes the previous pointer.
		if (target && target.transform.gameObject.layer == 9 && target.transform.gameObject.name == "collider")
		{
			if (target.transform.parent.gameObject.tag != ProjectInfo.playerFaction.ToString())
			{
				return;
			}
			ProjectInfo.SpawnEventDialog(titleName, gameObject, "RemoveMe", false);
		}
	}

	public virtual void RemoveMe(SpawnDialog dialog)
	{
		// An empty string leaves the current objective unchanged.
		if (changeObjectiveTo != string.Empty)
		{
			ProjectInfo.NewObjective(changeObjectiveTo);
		}
		if (tutorialPointer)
		{
			tutorialPointer.SetActiveRecursively(true);
		}
		if (toggleOtherEvent)
		{
			if (toggleOtherEvent.active)
			{
				toggleOtherEvent.active = false;
			}
			else
			{
				toggleOtherEvent.active = true;
			}
		}
		print(gameObject.name + " being removed");
		UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void Main()
	{
	}
}

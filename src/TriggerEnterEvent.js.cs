/*
 * Fires once when a player-faction hull on layer 9 enters the trigger. It removes any previous
 * pointer, records the hull as agent, shows the tutorial pointer and opens a dialog that calls
 * Wait. Wait pauses for waitTimeAfter seconds, sends secondFunction to this object if one is set,
 * and removes the pointer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class TriggerEnterEvent : MonoBehaviour
{
	public string titleName;

	public float waitTimeAfter;

	public string secondFunction = string.Empty;

	public GameObject previousPointer;

	public GameObject tutorialPointer;

	protected GameObject agent;

	private bool alreadyTriggered;

	public virtual void OnTriggerEnter(Collider target)
	{
		if (previousPointer)
		{
			UnityEngine.Object.Destroy(previousPointer);
		}
		if (target && target.transform.gameObject.layer == 9 && target.attachedRigidbody.gameObject.name == "hull" && !alreadyTriggered && target.attachedRigidbody.gameObject.tag == ProjectInfo.playerFaction.ToString())
		{
			agent = target.attachedRigidbody.gameObject;
			ProjectInfo.SpawnEventDialog(titleName, gameObject, "Wait", false);
			// After this, later entries only remove the previous pointer.
			alreadyTriggered = true;
			if (tutorialPointer)
			{
				tutorialPointer.SetActiveRecursively(true);
			}
		}
	}

	public virtual IEnumerator Wait()
	{
		yield return new WaitForSeconds(waitTimeAfter);
		if (secondFunction != string.Empty)
		{
			// With DontRequireReceiver, a name that matches no method is ignored.
			gameObject.SendMessage(secondFunction, SendMessageOptions.DontRequireReceiver);
		}
		if (tutorialPointer)
		{
			UnityEngine.Object.Destroy(tutorialPointer);
		}
	}

	public virtual void Main()
	{
	}
}

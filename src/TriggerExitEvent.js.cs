/*
 * Fires once when a non-hostile hull on layer 9 leaves the trigger and opens a dialog. Wait then
 * pauses for waitTimeAfter seconds and sends secondFunction to this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class TriggerExitEvent : MonoBehaviour
{
	public string titleName;

	public float waitTimeAfter;

	public string secondFunction = string.Empty;

	protected GameObject agent;

	private bool alreadyTriggered;

	public virtual void OnTriggerExit(Collider target)
	{
		if (target && target.transform.gameObject.layer == 9 && target.attachedRigidbody.gameObject.name == "hull" && !alreadyTriggered)
		{
			// Only hulls tagged "hostile" are excluded, whereas the enter event requires the
			// player faction tag.
			if (target.attachedRigidbody.gameObject.tag == "hostile")
			{
				return;
			}
			agent = target.attachedRigidbody.gameObject;
			// The dialog calls back Wait, which runs after it is dismissed.
			ProjectInfo.SpawnEventDialog(titleName, gameObject, "Wait", false);
			alreadyTriggered = true;
		}
	}

	public virtual IEnumerator Wait()
	{
		yield return new WaitForSeconds(waitTimeAfter);
		gameObject.SendMessage(secondFunction, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Main()
	{
	}
}

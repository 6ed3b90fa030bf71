/*
 * Clicking opens an event dialog named by textFile; its callback removes this component and
 * signals the dialog through RendezVous.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class EventPrefab : MonoBehaviour
{
	public string textFile;

	public virtual void ClickDown()
	{
		// The dialog is told to call back ClickDownEvent.
		ProjectInfo.SpawnEventDialog(textFile, gameObject, "ClickDownEvent", false);
	}

	public virtual void ClickDownEvent(SpawnDialog dialog)
	{
		// Only this component is destroyed; the game object remains.
		UnityEngine.Object.Destroy(this);
		dialog.RendezVous();
	}

	public virtual void Main()
	{
	}
}

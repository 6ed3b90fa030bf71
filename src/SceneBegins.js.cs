/*
 * Opens an intro dialog when the scene starts. The dialog's callback sets the first objective,
 * activates two tutorial pointers and removes this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class SceneBegins : MonoBehaviour
{
	public string messageToLoad;

	public GameObject objectivePointer;

	public GameObject panePointer;

	public virtual IEnumerator Start()
	{
		// Yielding one frame lets other objects run their Start before the dialog appears.
		yield return null;
		ProjectInfo.SpawnEventDialog(messageToLoad, gameObject, "RemoveScript", false);
	}

	public virtual void RemoveScript(SpawnDialog dialog)
	{
		ProjectInfo.NewObjective("Click on the Zanzibar in the ship selection pane");
		objectivePointer.gameObject.SetActiveRecursively(true);
		panePointer.gameObject.SetActiveRecursively(true);
		UnityEngine.Object.Destroy(this);
		dialog.RendezVous();
	}

	public virtual void Main()
	{
	}
}

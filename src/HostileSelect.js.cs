/*
 * A selection handle for a hostile ship: a click force-selects the parent ship unless the player
 * is docked or ToggleVisibility has switched selection off.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class HostileSelect : MonoBehaviour
{
	private GameObject representedShip;

	private CameraControl mainCameraController;

	private bool selectable = true;

	public virtual void Start()
	{
		representedShip = transform.parent.gameObject;
		mainCameraController = Camera.main.GetComponent(typeof(CameraControl)) as CameraControl;
	}

	public virtual void ClickDown()
	{
		if (!ProjectInfo.docked && representedShip && selectable)
		{
			ProjectInfo.selector.ForceSelection(representedShip);
		}
	}

	public virtual void ToggleVisibility(bool status)
	{
		// This flag is read only by ClickDown in this class.
		selectable = status;
	}

	public virtual void Main()
	{
	}
}

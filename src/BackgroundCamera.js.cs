/*
 * Copies another camera's orthographic size onto this camera every frame, so both views zoom
 * together.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class BackgroundCamera : MonoBehaviour
{
	public Camera matchCamerasSize;

	public virtual void Update()
	{
		camera.orthographicSize = matchCamerasSize.orthographicSize;
	}

	public virtual void Main()
	{
	}
}

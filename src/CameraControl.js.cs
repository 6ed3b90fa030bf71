/*
 * Drives an orthographic top-down camera with drag panning, key and scroll-wheel zoom, target
 * following and a fade between two grids. Update applies panning first, then grid updates for the
 * previous frame's zoom, then new zoom input, then clamps distance and size. Zooming changes both
 * the orthographic size and the camera's Z, and records constanceFactor, the size relative to the
 * starting size. SetPanning must be called before a drag so originalPosition holds the mouse's
 * world point. PanTo starts a coroutine that eases toward a target and then locks onto it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.CompilerServices;

[Serializable]
public class CameraControl : MonoBehaviour
{
	public int zoomSpeed = 10;

	public float zoomMargin = 2f;

	public int panningSpeed = 10;

	public float minZoomDistance = -2f;

	public int maxZoomDistance = -1300;

	public float constanceFactor = 1f;

	private float lastConstanceFactor = 1f;

	public bool zoomChange;

	private Transform panTarget;

	private float panThreshold = 2f;

	public int scrollBorderWidth = 20;

	public GridManager grid1;

	private Color gridColor;

	public GridManager grid2;

	public float switchToGridTwoAt = 1000f;

	private float originalSize;

	private Vector3 originalPosition;

	private bool panning;

	private float horizontalInput;

	private float verticalInput;

	public float rampCeiling = 0.5f;

	private float rampGracePeriod = 0.05f;

	public float speedUpRamp = 6f;

	public float slowDownRamp = 0.5f;

	private float slowDownVelocityX;

	private float slowDownVelocityY;

	private float horizontalVelocity;

	private float verticalVelocity;

	private float zoomConstant;

	private int zoomTarget = 1;

	public virtual void Start()
	{
		originalSize = camera.orthographicSize;
	}

	public virtual void Update()
	{
		if (panning)
		{
			float z = transform.position.z;
			// Dragging clears the follow target, which ends the loops in PanToTarget.
			panTarget = null;
			// Moving by the gap between the grab point and the mouse's current world point keeps
			// the grabbed point under the cursor; the saved Z is then restored so only X and Y
			// move.
			transform.position = transform.position + (originalPosition - Camera.main.ScreenToWorldPoint(Input.mousePosition));
			Vector3 position = transform.position;
			position.z = z;
			transform.position = position;
			// The grab point is read again after moving, so each frame applies only the new mouse
			// motion.
			originalPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		// Grid work runs on the frame after a zoom sets zoomChange, because zoom input is read
		// later in Update.
		if (zoomChange)
		{
			if (camera.orthographicSize < switchToGridTwoAt)
			{
				if (!grid1.gameObject.active)
				{
					grid1.gameObject.active = true;
				}
				// Grid one fades as the size grows, e.g. original size 100, switch at 1000 and
				// size 450 give a factor of 0.5, so each grid gets half of gridColor.
				grid1.renderer.material.color = gridColor - gridColor * (camera.orthographicSize / (switchToGridTwoAt - originalSize));
				grid2.renderer.material.color = gridColor - grid1.renderer.material.color;
				grid1.Redraw();
				grid2.Redraw();
			}
			else
			{
				if (grid1.gameObject.active)
				{
					grid1.gameObject.active = false;
				}
				grid2.Redraw();
			}
			zoomChange = false;
			if (constanceFactor != 1f)
			{
				// lastConstanceFactor keeps the last factor other than 1, so it can still be read
				// after the reset below.
				lastConstanceFactor = constanceFactor;
			}
			constanceFactor = 1f;
			grid1.gameObject.layer = 10;
			grid2.gameObject.layer = 10;
		}
		if (Input.GetButton("Zoom In"))
		{
			// Holding a zoom key eases zoomConstant toward 1 or -1, and releasing both keys eases
			// it back to 0, giving a smooth start and stop.
			zoomConstant = Mathf.Lerp(zoomConstant, zoomTarget, Timer.deltaTime * 10);
		}
		else if (Input.GetButton("Zoom Out"))
		{
			zoomConstant = Mathf.Lerp(zoomConstant, -zoomTarget, Timer.deltaTime * 10);
		}
		else if (!Mathf.Approximately(zoomConstant, 0f))
		{
			zoomConstant = Mathf.Lerp(zoomConstant, 0f, Timer.deltaTime * 10);
		}
		// The 0.01 dead band stops zooming once the eased value is nearly zero.
		if (zoomConstant > 0.01f || zoomConstant < -0.01f)
		{
			// The step is proportional to the distance -z, so zooming feels alike at any height,
			// e.g. zoomConstant 1, deltaTime 0.02, z -500 and zoomSpeed 10 shrink the size by 1
			// and move Z to -499.
			camera.orthographicSize = camera.orthographicSize - zoomConstant * Timer.deltaTime * (0f - transform.position.z) * ((float)zoomSpeed / 100f);
			constanceFactor = camera.orthographicSize / originalSize;
			Vector3 position = transform.position;
			position.z = transform.position.z + zoomConstant * Timer.deltaTime * (0f - transform.position.z) * ((float)zoomSpeed / 100f);
			transform.position = position;
			zoomChange = true;
		}
		if (Input.GetAxis("Mouse ScrollWheel") != 0f)
		{
			// The scroll wheel uses the same distance-proportional step, scaled by zoomSpeed times
			// 3 instead of zoomSpeed over 100.
			camera.orthographicSize = camera.orthographicSize - Input.GetAxis("Mouse ScrollWheel") * Timer.deltaTime * zoomSpeed * (0f - transform.position.z) * 3f;
			constanceFactor = camera.orthographicSize / originalSize;
			Vector3 position = transform.position;
			position.z = transform.position.z + Input.GetAxis("Mouse ScrollWheel") * Timer.deltaTime * zoomSpeed * (0f - transform.position.z) * 3f;
			transform.position = position;
			zoomChange = true;
		}
		// Z is held between maxZoomDistance and minZoomDistance, and the size is held between 15
		// and 1300.
		if (transform.position.z > minZoomDistance)
		{
			Vector3 position = transform.position;
			position.z = minZoomDistance;
			transform.position = position;
		}
		if (camera.orthographicSize < 15f)
		{
			camera.orthographicSize = 15f;
		}
		if (transform.position.z < maxZoomDistance)
		{
			Vector3 position = transform.position;
			position.z = maxZoomDistance;
			transform.position = position;
		}
		if (camera.orthographicSize > 1300f)
		{
			camera.orthographicSize = 1300f;
		}
	}

	public virtual IEnumerator PanToTarget()
	{
		float panThresholdTimer = 0f;
		// For up to panThreshold seconds the camera eases toward the target on X and Y. After that
		// it snaps to the target every frame until panTarget is cleared or the target is
		// destroyed.
		while (panTarget && panThresholdTimer < panThreshold)
		{
			Vector3 position = transform.position;
			position.x = Mathf.Lerp(transform.position.x, panTarget.position.x, Timer.deltaTime * panningSpeed);
			transform.position = position;
			position = transform.position;
			position.y = Mathf.Lerp(transform.position.y, panTarget.position.y, Timer.deltaTime * panningSpeed);
			transform.position = position;
			yield return null;
			panThresholdTimer += Time.deltaTime;
		}
		while (panTarget)
		{
			Vector3 position = transform.position;
			position.x = panTarget.position.x;
			transform.position = position;
			position = transform.position;
			position.y = panTarget.position.y;
			transform.position = position;
			yield return null;
		}
	}

	public virtual void SetPanning(bool state)
	{
		panning = state;
		// Storing the mouse's world point here gives Update its grab point for the first drag
		// frame.
		originalPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}

	public virtual bool IsPanning()
	{
		return panning;
	}

	public virtual void SetGridColor(Color color)
	{
		gridColor = color;
	}

	public virtual void SetZoomConstant(float to)
	{
		zoomConstant = to;
	}

	public virtual void PanTo(Transform location)
	{
		panTarget = location;
		// Each call starts another coroutine by name, and every running one follows the same
		// panTarget field.
		StartCoroutine("PanToTarget");
	}

	public virtual float LastConstanceFactor()
	{
		return lastConstanceFactor;
	}

	public virtual void Main()
	{
	}
}

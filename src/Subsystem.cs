/*
 * Lets a player drag a part while docked and drop it onto a hull. ClickDown stores the mouse's
 * world point and sets beingDragged, Update moves the part by each frame's mouse delta, and
 * ClickUp ends the drag and asks TestBelow for a target. If a target is found, the part is
 * parented to it, pushed in front of it on z, powered up and put on layer 9. If none is found, the
 * part is unparented, powered down and put on layer 0. Start strips the collider and renderer from
 * parts that begin parented outside debug mode.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Subsystem : ComponentManager
{
	public float personalSpace = 2f;

	/// <summary>
	/// Mouse position in world space from the previous frame; Update moves the part by the change
	/// since then, so dragging is incremental.
	/// </summary>
	private Vector3 originalPosition;

	private float instantiateXBelowComponent = 0.1f;

	private float clickTimer;

	private float clickDelay = 0.1f;

	public Subsystem()
	{
	}

	public override void Start()
	{
		Collider component = (Collider)base.GetComponent(typeof(Collider));
		// TestBelow reads base.collider bounds, so only parts that start unparented, or any part
		// in debug mode, keep a collider for placement.
		if (this.transform.parent && !ProjectInfo.debug)
		{
			if (component)
			{
				UnityEngine.Object.Destroy(component);
			}
			if (this.renderer)
			{
				UnityEngine.Object.Destroy(this.renderer);
			}
		}
		else
		{
			// A loose part without a collider gets a BoxCollider.
			if (!component)
			{
				this.gameObject.AddComponent(typeof(BoxCollider));
			}
			if (!this.renderer)
			{
				this.gameObject.AddComponent(typeof(MeshRenderer));
			}
		}
	}

	public override void ClickDown()
	{
		if (ProjectInfo.docked)
		{
			// Recorded before beingDragged is set so the first Update moves the part by zero
			// rather than jumping.
			this.originalPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			this.beingDragged = true;
		}
	}

	public override void ClickUp()
	{
		IEnumerator enumerator;
		IEnumerator enumerator1;
		if (ProjectInfo.docked)
		{
			this.beingDragged = false;
			ship_component shipcomponent = (ship_component)base.GetComponent(typeof(ship_component));
			Transform below = this.TestBelow();
			if (below)
			{
				this.attached = true;
				base.transform.parent = below;
				// The hit transform must carry a MeshFilter with a shared mesh. With extents.z 0.5
				// and the target at z 10, depth is 1.5 and the part ends up at z 8.5.
				float depth = ((MeshFilter)below.GetComponent(typeof(MeshFilter))).sharedMesh.bounds.extents.z + 1f;
				float targetZ = below.transform.position.z - depth;
				Vector3 position = base.transform.position;
				position.z = targetZ;
				base.transform.position = position;
				if (shipcomponent)
				{
					shipcomponent.PowerUp();
				}
				// Layer 9 is the layer that the 512 mask in TestBelow's corner rays selects.
				base.gameObject.layer = 9;
				enumerator = UnityRuntimeServices.GetEnumerator(base.transform);
				while (enumerator.MoveNext())
				{
					Transform child = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
					// Only children named "selection(Clone)" are changed, and both branches set
					// them to layer 11.
					if (child.gameObject.name != "selection(Clone)")
					{
						continue;
					}
					child.gameObject.layer = 11;
					UnityRuntimeServices.Update(enumerator, child);
				}
			}
			else
			{
				this.attached = false;
				base.transform.parent = null;
				if (shipcomponent)
				{
					shipcomponent.PowerDown();
				}
				base.gameObject.layer = 0;
				enumerator1 = UnityRuntimeServices.GetEnumerator(base.transform);
				while (enumerator1.MoveNext())
				{
					Transform child = (Transform)RuntimeServices.Coerce(enumerator1.Current, typeof(Transform));
					if (child.gameObject.name != "selection(Clone)")
					{
						continue;
					}
					child.gameObject.layer = 11;
					UnityRuntimeServices.Update(enumerator1, child);
				}
			}
		}
	}

	public override void Update()
	{
		if (this.beingDragged)
		{
			// Example: if the anchor was at x 2 and the mouse is now at x 3, position minus (2 -
			// 3) moves the part +1 on x.
			this.transform.position = this.transform.position - (this.originalPosition - Camera.main.ScreenToWorldPoint(Input.mousePosition));
			this.originalPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
	}

	public override Transform TestBelow()
	{
		int hits = 0;
		object halfWidth = RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(base.collider, "bounds"), "size"), "x"), 2);
		object halfHeight = RuntimeServices.InvokeBinaryOperator("op_Division", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(base.collider, "bounds"), "size"), "y"), 2);
		RaycastHit raycastHit = new RaycastHit();
		// The ray starts at the collider's center and has no layer mask. Hitting an object named
		// "Frame..." hands the part back to the ShipyardShelf on that object's parent and destroys
		// it, and the rest of the method still runs.
		if (Physics.Raycast((Vector3)UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(base.collider, "bounds"), "center"), Vector3.forward, out raycastHit) && raycastHit.transform.gameObject.name.StartsWith("Frame"))
		{
			ShipyardShelf shelf = (ShipyardShelf)raycastHit.transform.parent.GetComponent(typeof(ShipyardShelf));
			shelf.ReturnComponent(base.gameObject);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		object center = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(base.collider, "bounds"), "center");
		Vector3 corner = new Vector3(RuntimeServices.UnboxSingle(halfWidth), RuntimeServices.UnboxSingle(halfHeight), 0f);
		// Each corner is reached as center minus an offset. For a size of 4 by 2, the offset (2,
		// 1) gives the point 2 left of and 1 below the center.
		if (Physics.Raycast((Vector3)RuntimeServices.InvokeBinaryOperator("op_Subtraction", center, corner), Vector3.forward, out raycastHit, float.PositiveInfinity, 512))
		{
			if (raycastHit.transform.gameObject.name == "hull")
			{
				hits++;
			}
		}
		object center1 = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(base.collider, "bounds"), "center");
		Vector3 corner1 = new Vector3(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", halfWidth, -1)), RuntimeServices.UnboxSingle(halfHeight), 0f);
		if (Physics.Raycast((Vector3)RuntimeServices.InvokeBinaryOperator("op_Subtraction", center1, corner1), Vector3.forward, out raycastHit, float.PositiveInfinity, 512))
		{
			if (raycastHit.transform.gameObject.name == "hull")
			{
				hits++;
			}
		}
		object center2 = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(base.collider, "bounds"), "center");
		Vector3 corner2 = new Vector3(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", halfWidth, -1)), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", halfHeight, -1)), 0f);
		if (Physics.Raycast((Vector3)RuntimeServices.InvokeBinaryOperator("op_Subtraction", center2, corner2), Vector3.forward, out raycastHit, float.PositiveInfinity, 512))
		{
			if (raycastHit.transform.gameObject.name == "hull")
			{
				hits++;
			}
		}
		object center3 = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(base.collider, "bounds"), "center");
		Vector3 corner3 = new Vector3(RuntimeServices.UnboxSingle(halfWidth), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", halfHeight, -1)), 0f);
		if (Physics.Raycast((Vector3)RuntimeServices.InvokeBinaryOperator("op_Subtraction", center3, corner3), Vector3.forward, out raycastHit, float.PositiveInfinity, 512))
		{
			if (raycastHit.transform.gameObject.name == "hull")
			{
				hits++;
			}
		}
		// Place() is called on every TestBelow run, so any side effect it has happens even when a
		// corner ray misses.
		ship_component shipcomponent = (ship_component)base.GetComponent(typeof(ship_component));
		if (!shipcomponent)
		{
			hits++;
		}
		else if (shipcomponent.Place())
		{
			hits++;
		}
		// Five means all four corner rays hit "hull" and the placement check passed.
		if (hits != 5)
		{
			return null;
		}
		// raycastHit still holds the fourth ray's result, from the corner at (+halfWidth,
		// -halfHeight) offset, that is the upper-left point.
		return raycastHit.transform;
	}

	public override void Main()
	{
	}
}

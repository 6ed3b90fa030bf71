/*
 * Drags a socket-mounted part in the shipyard and selects groups of parts in flight. While docked,
 * ClickDown starts ClickTimer, which turns a held press into a drag or sends an unmoved part back
 * to the shelf. ClickUp then asks TestBelow for a socket under the mouse, and on success rotates
 * and offsets the part onto that socket, deepens its BoxCollider and parents it to the hull. When
 * not docked, clicks feed DoubleClick, which selects matching siblings. socket is set by TestBelow
 * and used by ClickUp, and beingDragged is set by ClickTimer and read by Update and ClickUp.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Supersystem : ComponentManager
{
	/// <summary>
	/// Subtracted from the part's half length when it is offset from the socket along the socket's
	/// right axis.
	/// </summary>
	public float placementHedge;

	/// <summary>
	/// When true, localScale.y rather than x is used as the part's length.
	/// </summary>
	public bool verticalHedge;

	/// <summary>
	/// Smallest socket localScale.x this part accepts.
	/// </summary>
	public float socketSize = 1f;

	/// <summary>
	/// When false, dropping with a rotation different from the socket's returns the part to the
	/// shelf.
	/// </summary>
	public bool rotatable;

	public Vector3 rotationHedge = new Vector3(0f, 0f, 0f);

	public Vector3 flipRotationHedge = new Vector3(0f, 0f, 0f);

	private Vector3 originalPosition;

	private float instantiateXBelowComponent = 0.1f;

	private Socket socket;

	private float clickTimer;

	private float clickDelay = 0.1f;

	private bool draggable;

	private bool selectionDisabled;

	/// <summary>
	/// When true, sockets with a local x above 0 are rejected.
	/// </summary>
	public bool onlyAttachesOnLeft;

	/// <summary>
	/// Shared by overlapping DoubleClick coroutines: a second click raises it above 1 while the
	/// first click's window is still open.
	/// </summary>
	private int clickCount;

	private Vector3 startingPosition;

	public Supersystem()
	{
	}

	public override void Start()
	{
		this.startingPosition = this.transform.position;
		// Sets the collider's depth to the deepest BoxCollider among the parent's children plus
		// 0.2, and the part's own collider is among them. For depths 1.0 and 3.0 this gives 3.2.
		if (!this.socket && this.transform.parent)
		{
			float maxDepth = 0f;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.transform.parent);
			while (enumerator.MoveNext())
			{
				Transform current = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
				BoxCollider component = (BoxCollider)current.GetComponent(typeof(BoxCollider));
				UnityRuntimeServices.Update(enumerator, current);
				if (!component)
				{
					continue;
				}
				if (maxDepth >= component.bounds.size.z)
				{
					continue;
				}
				maxDepth = component.bounds.size.z;
			}
			BoxCollider ownCollider = (BoxCollider)base.GetComponent(typeof(BoxCollider));
			if (ownCollider)
			{
				float depth = maxDepth + 0.2f;
				Vector3 size = ownCollider.size;
				size.z = depth;
				ownCollider.size = size;
			}
		}
	}

	public override void OnEnable()
	{
		if (Application.loadedLevelName.StartsWith("space"))
		{
			// Needs a parent. The part sits 0.001 beyond the parent on z in scenes whose name
			// starts with "space".
			float targetZ = this.transform.parent.position.z + 0.001f;
			Vector3 position = this.transform.position;
			position.z = targetZ;
			this.transform.position = position;
		}
	}

	public override void ClickDown()
	{
		if (ProjectInfo.docked)
		{
			this.StartCoroutine("ClickTimer");
			this.originalPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			return;
		}
		if (!this.selectionDisabled)
		{
			this.StartCoroutine("DoubleClick");
		}
	}

	public override void ClickUp()
	{
		IEnumerator enumerator;
		// beingDragged is only true if ClickTimer saw the button still held, so a quick click does
		// nothing here.
		if (ProjectInfo.docked && this.beingDragged)
		{
			this.beingDragged = false;
			MonoBehaviour.print("click up");
			if (this.socket)
			{
				// The old socket is freed before TestBelow, which may register this or another
				// socket.
				this.socket.Release();
			}
			ship_component shipcomponent = (ship_component)base.GetComponent(typeof(ship_component));
			Transform below = this.TestBelow();
			if (this.socket && !this.rotatable && this.socket.transform.rotation != this.transform.rotation)
			{
				// Clearing below sends control into the detach branch after the part is queued for
				// destruction.
				below = null;
				this.socket.Release();
				ShipyardInfo.shipyardShelf.ReturnComponent(base.gameObject);
				UnityEngine.Object.Destroy(base.gameObject);
			}
			// TestBelow returns this part's own transform when the mouse ray hits "hull" directly,
			// which means "back to the shelf".
			if (below == base.transform)
			{
				ShipyardInfo.shipyardShelf.ReturnComponent(base.gameObject);
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
			if (below)
			{
				this.attached = true;
				base.gameObject.layer = 9;
				Quaternion localRotation = this.transform.localRotation;
				localRotation.eulerAngles = Vector3.zero;
				this.transform.localRotation = localRotation;
				float startAngle = this.transform.localRotation.eulerAngles.z;
				this.transform.rotation = this.socket.transform.rotation;
				// Faces the part away from the socket. For sockets below local y 0, the next block
				// undoes this turn and moves the z angle back by 180: a flipped z of 90 becomes
				// -90.
				this.transform.Rotate(0f, 180f, 0f);
				float halfLength;
				if (!this.verticalHedge)
				{
					halfLength = this.transform.localScale.x / 2f;
				}
				else
				{
					halfLength = this.transform.localScale.y / 2f;
				}
				if (this.socket.transform.localPosition.y < 0f)
				{
					this.transform.Rotate(0f, 180f, 0f);
					float flippedAngle = this.transform.localRotation.eulerAngles.z;
					float angle = startAngle + flippedAngle;
					if (angle > 360f)
					{
						angle -= 360f;
					}
					Quaternion flippedRotation = this.transform.localRotation;
					Vector3 euler = flippedRotation.eulerAngles;
					euler.z = angle - 180f;
					flippedRotation.eulerAngles = euler;
					this.transform.localRotation = flippedRotation;
				}
				this.transform.Rotate(this.rotationHedge);
				// Example: localScale.x 4 and placementHedge 0.5 put the center 1.5 units back
				// along the socket's right axis.
				this.transform.position = this.socket.transform.position - this.socket.transform.right * (halfLength - this.placementHedge);
				float targetZ = below.transform.position.z - 0.1f;
				Vector3 position = this.transform.position;
				position.z = targetZ;
				this.transform.position = position;
				// Same depth rule as Start, but over the target's children. Parenting happens
				// afterwards, so on a first attach the part's own collider is not counted.
				float maxDepth = 0f;
				enumerator = UnityRuntimeServices.GetEnumerator(below);
				while (enumerator.MoveNext())
				{
					Transform child = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
					BoxCollider component = (BoxCollider)child.GetComponent(typeof(BoxCollider));
					UnityRuntimeServices.Update(enumerator, child);
					if (!component)
					{
						continue;
					}
					if (maxDepth >= component.bounds.size.z)
					{
						continue;
					}
					maxDepth = component.bounds.size.z;
				}
				// A BoxCollider is required here, unlike in Start, which checks for one.
				BoxCollider boxCollider = (BoxCollider)base.GetComponent(typeof(BoxCollider));
				float depth = maxDepth + 0.2f;
				Vector3 size = boxCollider.size;
				size.z = depth;
				boxCollider.size = size;
				this.transform.parent = below;
				if (shipcomponent)
				{
					shipcomponent.PowerUp();
				}
				// The target's parent must exist, and the camera is retargeted to it.
				ProjectInfo.targetCamera.NewTarget(below.transform.parent.gameObject);
			}
			else
			{
				this.attached = false;
				if (this.socket)
				{
					this.socket.Release();
				}
				if (this.transform.parent)
				{
					// An attached part is expected to have a grandparent, which becomes the camera
					// target once the part is unparented.
					GameObject ship = this.transform.parent.parent.gameObject;
					this.transform.parent = null;
					ProjectInfo.targetCamera.NewTarget(ship);
				}
				if (shipcomponent)
				{
					shipcomponent.PowerDown();
				}
				base.gameObject.layer = 10;
			}
		}
	}

	public override void Update()
	{
		if (this.beingDragged)
		{
			this.transform.position = this.transform.position - (this.originalPosition - Camera.main.ScreenToWorldPoint(Input.mousePosition));
			this.originalPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
	}

	public override Transform TestBelow()
	{
		int hits = 0;
		RaycastHit raycastHit = new RaycastHit();
		// The GUI camera ray uses mask 256 (layer 8). A "Frame..." hit returns the part to the
		// shelf.
		if (Physics.Raycast(ProjectInfo.guiCamera.ScreenPointToRay(Input.mousePosition), out raycastHit, float.PositiveInfinity, 256) && raycastHit.transform.gameObject.name.StartsWith("Frame"))
		{
			ShipyardInfo.shipyardShelf.ReturnComponent(base.gameObject);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		// Mask 512 limits this ray to layer 9.
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out raycastHit, float.PositiveInfinity, 512))
		{
			string hitName = raycastHit.collider.gameObject.name;
			if (hitName == "hull")
			{
				return this.transform;
			}
			if (hitName == "socket")
			{
				// Drops the first 10 characters of the name and throws if the name is shorter.
				// "(Clone)" is stripped only for the message.
				string componentName = this.gameObject.name.Remove(0, 10);
				if (raycastHit.collider.transform.localScale.x < this.socketSize)
				{
					componentName = componentName.Replace("(Clone)", string.Empty);
					ProjectInfo.console.Log("The " + componentName + " can't fit into a socket this small");
				}
				else if (this.onlyAttachesOnLeft && raycastHit.collider.transform.localPosition.x > 0f)
				{
					componentName = componentName.Replace("(Clone)", string.Empty);
					ProjectInfo.console.Log("The " + componentName + " only fits into sockets on the left");
				}
				else
				{
					hits++;
				}
			}
		}
		ship_component shipcomponent = (ship_component)base.GetComponent(typeof(ship_component));
		if (!shipcomponent)
		{
			hits++;
		}
		else if (shipcomponent.Place())
		{
			hits++;
		}
		// Two needs an accepted socket plus a passing Place(). A hull hit has already returned,
		// and a rejected socket logs a message and ends here with null.
		if (hits != 2)
		{
			return null;
		}
		Socket hitSocket = (Socket)RuntimeServices.Coerce(raycastHit.collider.GetComponent(typeof(Socket)), typeof(Socket));
		if (hitSocket.IsAlreadyFull())
		{
			ProjectInfo.console.Log("The socket you are attempting to use is already occupied");
			return null;
		}
		this.socket = hitSocket;
		// The socket is stored only after the occupancy check, so ClickUp aligns to the newly
		// accepted socket.
		this.socket.RegisterSupersystem(this);
		return raycastHit.transform;
	}

	public override IEnumerator ClickTimer()
	{
		this.beingDragged = false;
		yield return new WaitForSeconds(this.clickDelay);
		// After clickDelay (0.1 s), a held button starts the drag. A release without movement
		// since Start sends the part back to the shelf.
		if (Input.GetButton("Primary"))
		{
			this.beingDragged = true;
		}
		else if (this.transform.position == this.startingPosition)
		{
			ShipyardInfo.shipyardShelf.ReturnComponent(this.gameObject);
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}

	public override IEnumerator DoubleClick()
	{
		// Only parts whose root is tagged with the player faction's name react to clicks.
		if (this.transform.root.gameObject.tag == ProjectInfo.playerFaction.ToString())
		{
			this.clickCount++;
			float timer = 0f;
			while (timer < ProjectInfo.doubleclickSpeed)
			{
				if (this.clickCount > 1)
				{
					// Stops ClickDown from starting another DoubleClick while the group is being
					// selected.
					this.selectionDisabled = true;
					ProjectInfo.selector.EnableMultipleSelection();
					// Side is decided by the sign of local y: a part at y 1 selects same-named
					// siblings at y 2 but not at 0 or -1.
					bool positive = false;
					if (!(this.transform.localPosition.y <= 0f))
					{
						positive = true;
					}
					IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.transform.parent);
					while (enumerator.MoveNext())
					{
						Transform otherComponent = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
						if (otherComponent.gameObject.name == this.gameObject.name)
						{
							bool otherPositive = false;
							if (!(otherComponent.transform.localPosition.y <= 0f))
							{
								otherPositive = true;
							}
							if (otherPositive == positive)
							{
								ProjectInfo.selector.ForceSelection(otherComponent.gameObject);
								UnityRuntimeServices.Update(enumerator, otherComponent);
							}
						}
					}
					this.selectionDisabled = false;
					this.clickCount = 0;
				}
				timer += Timer.deltaTime;
				yield return null;
			}
			// Resets the count when the window ends, so a later single click starts from zero.
			this.clickCount = 0;
		}
	}

	public override void Main()
	{
	}
}

/*
 * Manages a ghostline: a handle that is a child of a ghost ship, with a LineRenderer drawn from
 * the ghost's centre (origin) to the handle, plus a faction nav symbol. Initialize measures the
 * ghost mesh to get graceLength, places the handle to the ghost's right, spawns the symbol, scales
 * it to the camera zoom and adds a trigger collider. ClickDown detaches the handle so Update can
 * move it with the mouse while the ghost turns to face away from it. ClickUp raycasts under the
 * mouse to start or stop following a target, pushes the handle out to graceLength and reattaches
 * it. Update keeps the scale, minimum length and line endpoints current.
 */
using UnityEngine;

[System.Serializable]
public class GhostlineManager : MonoBehaviour{
	
	
	public float turnGracePeriod = 0.5f;
	public MeshFilter navtriangle;
	public float lineGranularity = 0.5f;
	private int numberOfSegments = 1;
	private Vector3 origin;
	/// <summary>
	/// The minimum distance from origin to the handle, set in Initialize to 0.6 of the ghost mesh
	/// width.
	/// </summary>
	private float graceLength;
	private float turnGraceLength;
	private Transform ghost;
	private ShipInfo shipInfo;
	private ShipAI shipAI;
	private Bounds ghostBounds;
	private float yRelativeToGhost;
	private float originalZ;
	private bool targetToggled;
	private LineRenderer line;
	private float lineSpacing;
	private Ray ray;
	private Vector3 closePoint;
	private Vector3 farPoint;
	private MeshFilter filter;
	private CameraControl mainCameraController;
	public GameObject navSymbol;
	private float navSymbolSize = 1.0f;
	private float symbolOffsetZ = -10f;
	private Bounds totalBounds = new Bounds(Vector2.zero, Vector3.zero);
	private bool neverShowLine;
	private bool controlledByPlayer = true;
	private Transform followTarget;
	private Vector3 properPosition;
	private float shipWidth;
	private float shipLength;
	private Vector3 aiRotationDirection = Vector3.forward;
	private MeshFilter meshColor;
	/// <summary>
	/// The line fades from nearly transparent at origin to opaque at the handle; FollowTarget and
	/// StopFollowingTarget switch between these colours and followColor.
	/// </summary>
	private Color originalStartColor = new Color(0.98f,1.0f,0f,0.06f);
	private Color originalEndColor = new Color(0.98f,1.0f,0f,1.0f);
	public Color followColor;
	
	public virtual void Initialize(ShipInfo ship){
		ghost = transform.parent; //parent is always the ghost;
		shipInfo = ship;
		shipAI = ship.GetComponent("ShipAI") as ShipAI;
		line = GetComponent(typeof(LineRenderer)) as LineRenderer;
		meshColor = GetComponent("MeshFilter") as MeshFilter;
		VERTEXCOLORSET.Set(meshColor, originalEndColor);
		origin = new Vector3(ghost.position.x, ghost.position.y, transform.position.z);
		
		originalZ = ghost.position.z;
		navSymbolSize = shipInfo.navSymbolSize;
		Quaternion ghostRot = ghost.rotation;		
		Vector3 ghostPos = ghost.position;
						
		// SetTopBounds moves the ghost to the world origin with identity rotation, so the saved
		// position and rotation are restored right after it.
		SetTopBounds(ghost);

		ghost.position = ghostPos;
		ghost.rotation = ghostRot;
		
		float totalWidth = totalBounds.size.x;
		// For example, a width of 10 gives 5 + 1 = 6 units.
		graceLength = (totalWidth/2) + (totalWidth/10);
		
		//Initialize spawning location
		transform.position = ghost.position + ghost.right * graceLength;	//position the ghostline-handler outside the ship
		
		//lock the z axis, can't have ghostline above or below ship even if it is requested.
		Vector3 lockedPos = transform.position;
		lockedPos.z = origin.z;
		transform.position = lockedPos;
		transform.LookAt(origin);
		
		
		PlotPointsTo(transform.position);
		ghostBounds = (ghost.GetComponent("MeshFilter") as MeshFilter).sharedMesh.bounds;
		line.SetWidth(transform.localScale.y * 1.5f, transform.localScale.y * 0.6f);
		// An untagged ship gets the providence tag, which also picks the "_symbol" prefab name
		// below.
		if(shipInfo.gameObject.tag == "Untagged"){
			shipInfo.gameObject.tag = Faction.providence.ToString();
		}
		
		if(!navSymbol){
			float currZ = symbolOffsetZ;
			// When the ship isn't player-controlled, the -10 offset becomes 3, so the symbol sits
			// at origin z - 3 instead of origin z + 10.
			if(!controlledByPlayer){
				currZ *= -0.3f;
			}
			navSymbol = Instantiate(Resources.Load(shipInfo.gameObject.tag + "_symbol"), origin - new Vector3(0,0,currZ), Quaternion.identity) as GameObject;
			navSymbol.transform.parent = ghost;
		}
		
		//scale down to a nice small point of light if we need it
		mainCameraController = Camera.main.GetComponent(typeof(CameraControl)) as CameraControl;
		
		
		//Align symbol and ghostline with the z axis of the ghostline parent
		properPosition = transform.position;
		properPosition.z = ghost.position.z;
		
		Vector3 ghostExtents = (ghost.GetComponent("MeshFilter") as MeshFilter).sharedMesh.bounds.extents;
		
		shipWidth = ghostExtents.y;
		
		if(mainCameraController){
			// The scale is the camera's last zoom factor divided by 5, times the ship's
			// navSymbolSize: a factor of 10 with size 1 gives 2.
			float scaleFactor = (mainCameraController.LastConstanceFactor()/5f) * navSymbolSize;
			transform.localScale = Vector3.one * scaleFactor;
			navSymbol.transform.localScale = Vector3.one * scaleFactor;
		}
		// The scale is floored at 1, so the handle and symbol never shrink below unit size.
		if(transform.localScale.x < 1){
			transform.localScale = Vector3.one;
			navSymbol.transform.localScale = Vector3.one;
		}
		
		BoxCollider ghostCollider = gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		ghostCollider.isTrigger = true;
		
		CheckDistance();
	}
	
	public virtual void ClickDown(){
		targetToggled = true;
		// Unparenting lets Update drive the handle from the mouse while the ghost's rotation
		// changes, without dragging the handle along.
		transform.parent = null;
	}
	
	public virtual void ClickUp(){
		if(targetToggled){
			targetToggled = false;
			// CheckUnderneath returns null when nothing is hit, and only then are the follow
			// colours and target cleared.
			if(!CheckUnderneath()){
				StopFollowingTarget();
			}
			CheckDistance();
			transform.parent = ghost;
		}
	}
	
	
	// Update is called once per frame
	public virtual void Update () {
		
		if(mainCameraController && mainCameraController.zoomChange){
			float scaleFactor = (mainCameraController.constanceFactor/5f) * navSymbolSize;
			transform.localScale = Vector3.one * scaleFactor;
			navSymbol.transform.localScale = Vector3.one * scaleFactor;
		}
		
		if(transform.localScale.x < 1){
			transform.localScale = Vector3.one;
			navSymbol.transform.localScale = Vector3.one;
		}
		
		ray = new Ray(origin, transform.position - origin);
		
		properPosition = transform.position;
		properPosition.z = ghost.position.z;
		
		if(targetToggled){
			transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			Vector3 newPos = transform.position;
			// The mouse's world point takes the ghost's original z, so the handle stays in the
			// ghost's plane.
			newPos.z = originalZ;
			transform.position = newPos;
			
			//create an AI like positioning, always facing the opposite way of the way they point the ship
			ghost.rotation = Quaternion.FromToRotation(Vector3.right, -transform.forward);
			
			Vector3 tempEulerAng = ghost.eulerAngles;
			tempEulerAng.x = 0;
			ghost.eulerAngles = tempEulerAng;
			
		} else {
			// A handle closer than graceLength - 0.25 snaps onto the ray at graceLength. With
			// graceLength 6, a handle at 5.7 jumps to 6, while one at 5.8 stays.
			if(!(Vector3.Distance(transform.position, origin) >= graceLength - 0.25f)){
				closePoint = ray.GetPoint(graceLength);
				transform.position = closePoint;
			}
		}
		// origin is rebuilt after the move from the ghost's current XY and the handle's z. The ray
		// above still used the previous origin.
		origin = new Vector3(ghost.position.x, ghost.position.y, transform.position.z);
		transform.LookAt(origin);
			
		// The line end uses properPosition, taken before this frame's move, with the ghost's z.
		PlotPointsTo(properPosition);
		line.SetWidth((transform.localScale.y * 0.75f), (transform.localScale.y * 0.75f));
	}
	
	public virtual Transform CheckUnderneath(){
		Vector3 rayOrigin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// The ray runs from the mouse's world point along +Z and is masked to layers 9 and 12.
		RaycastHit[] hits = Physics.RaycastAll(rayOrigin, Vector3.forward, Mathf.Infinity, 1 << 9 | 1 << 12);
		// RaycastAll gives its hits in no order; sorted by distance, the first is the nearest.
		System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
		if(hits.Length > 0){
			Transform hitTransform = null;
			// When a collider has a rigidbody, the result is the rigidbody's transform, so a
			// sub-collider resolves to the whole body.
			if(hits[0].collider.attachedRigidbody){
				hitTransform = hits[0].collider.attachedRigidbody.transform;
			}else{ 
				hitTransform = hits[0].collider.transform;
			}
			// A hit on the ghost itself is returned without following it. ClickUp then sees a
			// non-null result and leaves the current follow state as it is.
			if(hitTransform != ghost){
				FollowTarget(hitTransform);
			}
			print("following " + hitTransform.gameObject.name);
			return hitTransform;
		}
		return null;
	}
	
	public virtual void CheckDistance(){
		ray = new Ray(origin, transform.position - origin);
		closePoint = ray.GetPoint(graceLength);
		// Unlike Update, there is no 0.25 slack here, and the snapped point gets originalZ.
		if(!(Vector3.Distance(origin, transform.position) >= graceLength)){

			transform.position = closePoint;
			Vector3 newPos = transform.position;
			newPos.z = originalZ;
			transform.position = newPos;
			
			PlotPointsTo(transform.position);
		}
	}
	
	
	public virtual void PlotPointsTo(Vector3 destination){		
		line.SetPosition(0, origin);
		line.SetPosition(1, destination);
	}
	
	public virtual void FollowTarget(Transform target){
		Color followStartColor = followColor;
		// The start colour keeps followColor's hue but takes the original start alpha (0.06),
		// keeping the same fade.
		followStartColor.a = originalStartColor.a;
		line.SetColors(followStartColor, followColor);
		
		//set the mesh color
		VERTEXCOLORSET.Set(meshColor, followColor);
		
		followTarget = target;
	}
	
	public virtual void StopFollowingTarget(){
		line.SetColors(originalStartColor, originalEndColor);
		
		VERTEXCOLORSET.Set(meshColor, originalEndColor);
		
		followTarget = null;
	}
	
	public virtual void SetTopBounds(Transform target){
		
		// This overwrites the target's transform, so the caller has to restore it.
		target.position = Vector3.zero;
		target.rotation = Quaternion.identity;
		var thisMesh = target.GetComponent("MeshFilter");
		if(thisMesh){
			
		totalBounds = (target.GetComponent("MeshFilter") as MeshFilter).sharedMesh.bounds;
		} else {
			// When the target has no MeshFilter, the first one found among its children supplies
			// the bounds.
			totalBounds = (target.GetComponentInChildren(typeof(MeshFilter)) as MeshFilter).sharedMesh.bounds;
		}
	}
	
	public virtual void AddChildrenToBounds(Transform child){
		// The recursion visits only children on layers 9 and 15; descendants of other children are
		// skipped. For each mesh, four corners of its local box are moved to world space and added
		// to totalBounds.
		foreach(Transform kid in child){
			if(kid.gameObject.layer == 9 || kid.gameObject.layer == 15){
				MeshFilter kidMesh = kid.GetComponent(typeof(MeshFilter)) as MeshFilter;
				if(kidMesh){
					Mesh thisMesh = kidMesh.sharedMesh;
					Bounds theseBounds = thisMesh.bounds;
					Vector3 one = kid.TransformPoint(new Vector3(theseBounds.center.x + (theseBounds.extents.x), theseBounds.center.y + theseBounds.extents.y, theseBounds.center.z + (theseBounds.extents.z)));
					Vector3 two = kid.TransformPoint(new Vector3(theseBounds.center.x - (theseBounds.extents.x), theseBounds.center.y - theseBounds.extents.y, theseBounds.center.z - (theseBounds.extents.z)));
					Vector3 three = kid.TransformPoint(new Vector3(theseBounds.center.x + theseBounds.extents.x, theseBounds.center.y - theseBounds.extents.y, theseBounds.center.z - (theseBounds.extents.z)));
					Vector3 four = kid.TransformPoint(new Vector3(theseBounds.center.x - theseBounds.extents.x, theseBounds.center.y + theseBounds.extents.y, theseBounds.center.z + (theseBounds.extents.z)));
					totalBounds.Encapsulate(one);
					totalBounds.Encapsulate(two);
					totalBounds.Encapsulate(three);
					totalBounds.Encapsulate(four);
				}
				AddChildrenToBounds(kid);
			}
		}
	}
	/// <summary>
	/// This overload returns the transform being followed, or null after StopFollowingTarget.
	/// </summary>
	public virtual Transform FollowTarget(){
		return followTarget;
	}
}

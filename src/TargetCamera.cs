using System;
using UnityEngine;

/// <summary>
/// Renders the selected ship in the part of the screen next to the scanner frame. Clicks inside
/// that part select ships.
/// </summary>
[System.Serializable()]
public class TargetCamera : MonoBehaviour {
	public Transform scannerFrame;
	public float distanceFromTarget = 6;
	public TextMesh targetLabel;
	private Renderer topScanner, emptyLabel;
	private GameObject infoButton;
	private Bounds totalBounds;
	private GameObject currentTarget;
	public Selector mainSelector;
	private bool quitting;

	public void Start () {
		ProjectInfo.targetCamera = this;
		camera.enabled = true;
		topScanner = scannerFrame.Find("TopScanner").renderer;
		emptyLabel = topScanner.transform.Find("Empty Scanner").renderer;
		infoButton = topScanner.transform.Find("Info Button").gameObject;
		// The viewport rect runs from the left screen edge to the scanner's right edge, and from
		// the scanner's bottom edge to the top. This assumes the frame's position is its top-left
		// corner and its scale is its size. Example: right edge at x 0.25 and bottom at y 0.7 give
		// a rect of (0, 0.7, 0.25, 0.3).
		Vector3 rightScannerPoint = scannerFrame.position;
		rightScannerPoint.x += scannerFrame.localScale.x;
		float cameraMaxX = camera.WorldToViewportPoint(rightScannerPoint).x;
		Vector3 bottomScannerPoint = scannerFrame.position;
		bottomScannerPoint.y -= scannerFrame.localScale.y;
		float cameraMinY = camera.WorldToViewportPoint(bottomScannerPoint).y;
		camera.rect = new Rect(0, cameraMinY, cameraMaxX, 1 - cameraMinY);
		
		if (currentTarget) NewTarget(currentTarget);
		else NoTarget();
	}
	
	public void Update () {
		Vector3 mousePos = camera.ScreenToViewportPoint(Input.mousePosition);
		// The rect touches the left and top screen edges, so x below 1 and y above 0 means the
		// mouse is inside it. The main selector skips this frame so the click is not handled
		// twice.
		if (mousePos.x<1 && mousePos.y>0){
			mainSelector.AlternativeSelectionPossible(true);
			mainSelector.IgnoreThisFrame();

			if (Input.GetButtonDown("Primary")){
				RaycastHit hit;
				// Only layer 9 is hit, the same layer used for the bounds below.
				if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1<<9)){
					GameObject shipCollider = hit.collider.gameObject;
					// Albeit somewhat hacky, collider check is here because cameras won't hit ship colliders properly when layermasked
					// Maybe there's a way to have the source ray check for ships/shipcolliders to begin with?
					if (shipCollider.name == "collider") shipCollider = hit.collider.attachedRigidbody.gameObject;
					mainSelector.ForceSelection(shipCollider);
				}
			}
		} else mainSelector.AlternativeSelectionPossible(false);
	}
	
	public void AddChildrenToBounds(Transform child){
		Transform childTransform;
		MeshFilter meshFilter;
		Mesh mesh;
		Vector3 rightTopBackCorner, leftBottomFrontCorner, rightBottomFrontCorner, leftTopBackCorner;
		foreach (Transform t in child){
			childTransform = t;
			// A child that is not on layer 9 is skipped together with all of its children.
			if (childTransform.gameObject.layer != 9) continue;
			meshFilter = (MeshFilter)childTransform.GetComponent(typeof(MeshFilter));
			if (meshFilter){
				mesh = meshFilter.sharedMesh;
				// All eight corners of each mesh box are moved into world space and added to
				// totalBounds.
				rightTopBackCorner = childTransform.TransformPoint(new Vector3(mesh.bounds.center.x + mesh.bounds.extents.x, 
							mesh.bounds.center.y + mesh.bounds.extents.y, 
							mesh.bounds.center.z + mesh.bounds.extents.z));
				leftBottomFrontCorner = childTransform.TransformPoint(new Vector3(mesh.bounds.center.x - mesh.bounds.extents.x,
							mesh.bounds.center.y - mesh.bounds.extents.y,
							mesh.bounds.center.z - mesh.bounds.extents.z));
				rightBottomFrontCorner = childTransform.TransformPoint(new Vector3(mesh.bounds.center.x + mesh.bounds.extents.x,
							mesh.bounds.center.y - mesh.bounds.extents.y,
							mesh.bounds.center.z - mesh.bounds.extents.z));
				leftTopBackCorner = childTransform.TransformPoint(new Vector3(mesh.bounds.center.x - mesh.bounds.extents.x,
							mesh.bounds.center.y + mesh.bounds.extents.y,
							mesh.bounds.center.z + mesh.bounds.extents.z));
				totalBounds.Encapsulate(rightTopBackCorner);
				totalBounds.Encapsulate(leftBottomFrontCorner);
				totalBounds.Encapsulate(rightBottomFrontCorner);
				totalBounds.Encapsulate(leftTopBackCorner);
				Selector.EncapsulateOtherCorners(ref totalBounds, childTransform, mesh.bounds);
			}
			
			AddChildrenToBounds(childTransform);
		}
	}
	
	public void NewTarget(GameObject newTarget){
		// hull rotation being properly resolved is somewhat integral if this whole system is to work
		// using a rigidbody on the hull, or, even better, indirectly rotating the camera parent;
		// would solve it better than this.
		Transform hullTransform = newTarget.transform.Find("hull");
		Quaternion hullTransformRotation = hullTransform.rotation;
		Vector3 hullTransformPosition = hullTransform.transform.position;
		// Set hull transform back to null to take it out of the picture
		hullTransform.transform.position = Vector3.zero;
		hullTransform.transform.rotation = Quaternion.identity;
		// We take this out of the hull's heirarchy to avoid offseting effects of the hull's transforms
		// But; this could be better accomplished by not rotating the hull first of all
		transform.parent = null;
		topScanner.enabled = false;
		emptyLabel.enabled = false;
		infoButton.active = true;
		MeshFilter meshFilter = (MeshFilter)hullTransform.GetComponentInChildren(typeof(MeshFilter));
		totalBounds = meshFilter.sharedMesh.bounds;
		AddChildrenToBounds(meshFilter.transform);

		float cameraSize;
		// The view height is half the larger of the bounds' width and height, plus 10%. Example:
		// bounds of 8 by 4 give 4, then 4.4.
		if (totalBounds.size.x > totalBounds.size.y) cameraSize = totalBounds.size.x;
		else cameraSize = totalBounds.size.y;
		camera.orthographicSize = cameraSize/2;
		camera.orthographicSize += (0.1f * camera.orthographicSize);
		
		// The camera is placed distanceFromTarget back along -z. It is parented before the hull's
		// pose is restored, so this offset then follows the hull.
		transform.position = totalBounds.center - new Vector3(0, 0, distanceFromTarget);
		transform.rotation = hullTransform.rotation;
		
		transform.parent = hullTransform;
		camera.enabled = true;
		hullTransform.transform.rotation = hullTransformRotation;
		hullTransform.transform.position = hullTransformPosition;
		currentTarget = newTarget;
		targetLabel.text = currentTarget.name;
	}

	public void NoTarget(){
		transform.parent = null;
		camera.enabled = false;
		currentTarget = null;
		// These null checks let the method run when the scanner parts were never found or are
		// already destroyed.
		if (topScanner) topScanner.enabled = true;
		if (emptyLabel) emptyLabel.enabled = true;
		if (infoButton) infoButton.active = false;
		if (targetLabel) targetLabel.text = string.Empty;
		ProjectInfo.selector.detailScanner.DeleteExistingControls();
	}
	
	public void OnApplicationQuit(){
		quitting = true;
	}

	public void OnDisable(){
		// The object is switched back on unless the application is quitting. Without the quitting
		// flag, shutdown would keep reactivating it.
		if (!quitting){
			gameObject.active = true;
			NoTarget();
		}
	}
	
	public void JumpShip(GameObject ship){
		// When the ship being viewed leaves, the view and the target are cleared and the camera
		// stays active.
		if (currentTarget == ship){
			OnDisable();
		}
	}
	
	public GameObject CurrentTarget(){
		return currentTarget;
	}
	
	public void OnDrawGizmosSelected(){
		// The box is drawn where it was computed, with the hull at the origin, not where the hull
		// is now.
		Vector3 center = totalBounds.center;
		Vector3 size = totalBounds.size;
		Gizmos.color = Color.white;
		Gizmos.DrawWireCube(center, size);
	}
}

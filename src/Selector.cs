using UnityEngine;
using System.Collections;

/// <summary>
/// Central click router: casts against GUI and world colliders, forwards ClickDown/ClickUp, and
/// keeps the corner markers for the main selection and any sub-selected parts of one ship.
/// </summary>
[System.Serializable]
public class Selector : MonoBehaviour
{	
	public GameObject selectionShape;
	public SelectionBox selectionBoxObject;
	public DetailScanner detailScanner;
	public CameraControl mainCameraControl;
	

	private float clickDelay=0.15f;
	private int clickCount=0;
	
	/// <summary>
	/// Always four corner markers; index 0 is checked as "has a selection" in DestroySelection.
	/// </summary>
	private Transform[] selection;
	/// <summary>
	/// Each entry is a Transform[4] of corner markers, kept at the same index as the matching
	/// component in subTargets.
	/// </summary>
	private ArrayList subSelections;
	
	private SelectionBox selectionBox;
	
	private Transform currentTarget;
	private ArrayList subTargets;
	private Transform boundedTarget;
	
	private Camera guiCamera;
	private RaycastHit currentHit;
	
	public bool superSelectionActive=false;
	
	private Bounds totalBounds;
	
	private GameObject clickedObject;
	
	private bool alternativeSelectionPossible=false;
	private bool multiSelect=false;
	
	private bool forcingSelection=false;
	
	private int selectionLayer = 11;
	
	private bool ignoreInput=false;
	
	private bool guiActive=true;
	
	private ShipInfo nearestShip;
	
	
	public virtual void Start ()
	{	
		currentTarget = transform;
		subTargets = new ArrayList();
		subSelections = new ArrayList();
		selection = new Transform[4];
		
		//Setup camera
		foreach(Camera sceneCamera in Camera.allCameras){
			if(sceneCamera.gameObject.layer == 8){guiCamera = sceneCamera;}
		}
		
		superSelectionActive = false;
	}
	
	public virtual void LateUpdate ()
	{
		//Check for input on primary button
		if(Input.GetButtonDown("Primary") && !ignoreInput){
			
			// The GUI camera is tried first so GUI elements win over world objects behind them;
			// the world ray only runs when this one misses.
			if(Physics.Raycast(guiCamera.ScreenPointToRay(Input.mousePosition), out currentHit, Mathf.Infinity, 69888)){
				//GUI ray present

				//If GUI layer detected, but GUI not active, dont do anything!
				if(currentHit.collider.gameObject.layer == 8 && !guiActive){
					return;
				}
				
				clickedObject = currentHit.collider.gameObject;
				clickedObject.SendMessage("ClickDown", this, SendMessageOptions.DontRequireReceiver);
				
			}else if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out currentHit, Mathf.Infinity, ProjectInfo.visibleObjectMask)){
				// Hits on a child named "collider" are redirected to the rigidbody owner, so the
				// whole object gets the click rather than the collider child.
				if (currentHit.collider.gameObject.name == "collider" && currentHit.collider.attachedRigidbody){
					clickedObject = currentHit.collider.attachedRigidbody.gameObject;
				}
				else{
					clickedObject = currentHit.collider.gameObject;
				}
				clickedObject.SendMessage("ClickDown", this, SendMessageOptions.DontRequireReceiver);
				
			}else{					
				// Clicking empty space pans the camera unless alternative selection is on, in
				// which case a delayed deselect runs instead.
				if(!alternativeSelectionPossible){
					if(ProjectInfo.space){StartCoroutine("DoubleClick");}
					mainCameraControl.SetPanning(true);
				}else{
					//Wait for a tiny bit and deselect everything - if nothing is done in the mean time
					StartCoroutine(WaitAndDeselectAll());
				}
			}
		}
		
		//Check for input release
		if(Input.GetButtonUp("Primary")){
			mainCameraControl.SetPanning(false);
			//Send the click up 
			if(clickedObject){clickedObject.SendMessage("ClickUp", this, SendMessageOptions.DontRequireReceiver);}
			clickedObject = null;
		}
		
		//multiSelect
		if(Input.GetKey(KeyCode.LeftShift)){
			multiSelect = true;
		}else{
			multiSelect = false;
		}
		
		// Cleared at the end of the frame, so IgnoreThisFrame only suppresses input for the rest
		// of the current frame.
		ignoreInput = false;
	
	}
	
	
	//
	//Force selection part
	//
	
	public virtual void ForceSelection(GameObject target){
		// Raised only for the duration of the two messages so receivers can tell a forced click
		// from a real one through IsForcingSelection.
		forcingSelection = true;
		
		clickedObject = target;
		clickedObject.SendMessage("ClickDown", this, SendMessageOptions.DontRequireReceiver);
		// The ClickDown handler may destroy the target, hence the check before ClickUp.
		if(clickedObject){clickedObject.SendMessage("ClickUp", this, SendMessageOptions.DontRequireReceiver);}
		
		forcingSelection = false;
	}
	
	public virtual void ForceSoftSelection(GameObject target){
		clickedObject = target;
		clickedObject.SendMessage("ClickDown", this, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void ForceDeselection(){
		clickedObject = null;
		
		foreach(ship_component subTarget in subTargets){
			subTarget.Deselect(this);
		}
		
		if(currentTarget){
			currentTarget.SendMessage("Deselect", this, SendMessageOptions.DontRequireReceiver);
			DestroySelection(selection);
			currentTarget = null;
		}
	}
	
	public virtual void ForceMultipleSelection(UnityScript.Lang.Array objectsToSelect){
	
	}
	
	//
	//Selection handler - select an object or deselect an object
	//
	
	public virtual void SetTopBounds(Transform target){
		//Create a combined bounding box for this object and its children
		target.position = Vector3.zero;
		target.rotation = Quaternion.identity;
		MeshFilter filter = target.GetComponent(typeof(MeshFilter)) as MeshFilter;
		
		
		if(filter){
			totalBounds = filter.sharedMesh.bounds;
		}else{
			// Throws if neither the target nor any child has a MeshFilter.
			totalBounds = (target.GetComponentInChildren(typeof(MeshFilter)) as MeshFilter).sharedMesh.bounds;
		}
	}
	
	public virtual void SelectNewObject (Transform target, Transform specificTarget)
	{
		//Play a sound, Selected Sound
		ProjectInfo.PlayEnter();
		
		//object coordinates are kept outside of the boundary scope really due to the way I want to calculate the encapsulated box
		Vector3 targetpos = target.position;
		Quaternion targetRot = target.rotation;
		
		//This is done because the selector hasn't found this part before (and thus kept it in place too)
		if(target != currentTarget){
			
			//It is possible to select objects when super selection is a thing
			if(superSelectionActive){
				
				//Check if this is a valid object to supe select
				if(!boundedTarget){
					// Super selection without a bounded ship falls back to a normal selection by
					// recursing with the flag cleared.
					ForceDeselection();
					superSelectionActive = false;
					SelectNewObject(target, specificTarget);
				}else{
				
					//If the object is a child of the super selected object
					if(target.IsChildOf(boundedTarget)){
				
						//Awesome - either multiple things are selected, or just one thing is selected
						//End result is we can add more objects to the sub-selected branch of select objects
						if(multiSelect || subTargets.Count == 0){
							//Add it to the array
							ship_component selectedComponent = target.GetComponent(typeof(ship_component)) as ship_component;
							
							//Ignore it if this part is already in the array
							if(!subTargets.Contains(selectedComponent)){
								SetTopBounds(target);
								AddChildrenToBounds(target);
								selectionLayer = 11;
								CreateSubSelection(target);
								subTargets.Add(selectedComponent);
								
								//Select all nice
								ship_component[] ensemble = new ship_component[subTargets.Count];
								bool allSameName = true;
								ship_component firstComponent = subTargets[0] as ship_component;
								
								for(int i = 0; i<subTargets.Count; i++){
							
									ship_component otherComponent = subTargets[i] as ship_component;
									ensemble[i] = otherComponent;
									
									//Check if other components are the same - if this is the case, we can send a multiselect message to Detailscanner
									if(otherComponent.gameObject.name != firstComponent.gameObject.name){
										allSameName = false;
									}
									
								}
								
								// Component controls are shown only when every selected part
								// shares the first part's name and that part belongs to the
								// player's faction and is controllable; otherwise only status is
								// shown.
								if(allSameName && ensemble[0].GetShipAI().gameObject.tag == ProjectInfo.playerFaction.ToString() && ensemble[0].Controllable()){
									detailScanner.GenerateComponentControls(ensemble);
								}else{
									detailScanner.GenerateShipStatus(ensemble);
								}
								
								// Reset this object back to its origin position
								target.position = targetpos;
								target.rotation = targetRot;
							
							}else{
								//If it is already in the array, we want to remove it because the user has selected/deselected it
								selectedComponent.SendMessage("Deselect", this, SendMessageOptions.DontRequireReceiver);
								DestroySubSelection(subTargets.IndexOf(selectedComponent));
							}
							
						//multiselect hasnt happened, but something else was selected
						}else{
							//Destroy all selection objects
							foreach(Transform[] objects in subSelections){
								foreach(Transform go in objects){
									Destroy(go.gameObject);
								}
							}
							
							//Deselect all objects
							foreach(ship_component component in subTargets){
								component.SendMessage("Deselect", this, SendMessageOptions.DontRequireReceiver);
							}
							
							//Clear out the list entirely!
							subTargets = new ArrayList();
							subSelections = new ArrayList();
							//Now this is fun! Select the new thing all over again!
							SelectNewObject(target, target);
						}
					}else{
						//We dont do anything if there's no multi selection and the object clicked on isnt a child of the super ship
					}

				}
			
			}else{
				
				
				//We don't want to give the ship object's selectables themselves some face-time for being selected
				//We do however want to deselect any previously selected object
				if(target.gameObject.layer != 8){
					if(currentTarget){
						currentTarget.SendMessage("Deselect", this, SendMessageOptions.DontRequireReceiver);
						
						//Deselect subtargets if super selection isn't active
						foreach(ship_component subTarget in subTargets){
							subTarget.Deselect(this);
						}
						
						DestroySelection(selection);
						//Clear out the current targets
						currentTarget = null;
					}
					
					SetTopBounds(target);
					AddChildrenToBounds(target);
					
					selectionLayer = 11;
					CreateSelection(selection, target);
					
					//Reset target back to origin
					target.position = targetpos;
					target.rotation = targetRot;
					
					//If the target is a new thing
					if(!specificTarget){
						currentTarget = target;
						boundedTarget = target;	
					}else{
						currentTarget = specificTarget;
						boundedTarget = target;	
					}
				}
			}
			
			
		}else if(target == currentTarget && target.renderer.enabled){
		//This is probably to force a selection again on it - as in a user clicking the same spot twice
			if(target.gameObject.layer != 8){
				if(currentTarget){currentTarget.SendMessage("Deselect", this, SendMessageOptions.DontRequireReceiver);}
				DestroySelection(selection);
			}
			
			ship_component selectedPart = target.GetComponent(typeof(ship_component)) as ship_component;
			if(selectedPart){
				
				//If this is a players ship, we can control it (modules, engines etc)
				if(selectedPart.gameObject.tag == ProjectInfo.playerFaction.ToString() || ProjectInfo.docked){
					detailScanner.GenerateComponentControls(selectedPart);
				}
				
				
			}
			
			SetTopBounds(target);
			AddChildrenToBounds(target);
			selectionLayer = 11;
			CreateSelection(selection, target);
			
			//Reset target back to origin
			target.position = targetpos;
			target.rotation = targetRot;
			
			//If the target is a new thing
			if(!specificTarget){
				currentTarget = target;
				boundedTarget = target;	
			}else{
				currentTarget = specificTarget;
				boundedTarget = target;	
			}
		}
	}
	
	public virtual IEnumerator WaitAndDeselectAll(){
	
		yield return new WaitForSeconds(clickDelay);
		// Dragging into a pan within the delay cancels the deselect.
		if (mainCameraControl.IsPanning()){
			yield break;
		}
		
		clickedObject = null;
		
		foreach(ship_component subTarget in subTargets){
			subTarget.Deselect(this);
		}
		
		if(currentTarget){
			currentTarget.SendMessage("Deselect", this, SendMessageOptions.DontRequireReceiver);
			DestroySelection(selection);
			currentTarget = null;
		}
		
	}

	//This destroys a list of objects attached to any selected object
	public virtual void DestroySelection(Transform[] selections){
		
		foreach(Transform[] Objects in subSelections){
			foreach(Transform go in Objects){
				if(go){Destroy(go.gameObject);}
			}
		}
		
		subTargets = new ArrayList();
		subSelections = new ArrayList();
		
		// Index 0 stands for the whole set; an empty array skips destruction.
		if(selections[0]){
			foreach(Transform go in selections){
				if(go){Destroy(go.gameObject);}
			}
		}
	}
	
	//Destroys a sub selection (when multiple objects are selected)
	
	public virtual void DestroySubSelection(int location){
		// Marker and component lists share indices, so both are removed at the same location.
		foreach(Transform go in (Transform[])subSelections[location]){
			Destroy(go.gameObject);
		}
		subSelections.RemoveAt(location);
		subTargets.RemoveAt(location);
		
		//Find out if there are any components left - send them to the detailscanner
		ship_component[] ensemble = new ship_component[subTargets.Count];
		bool allSameName = true;
		ship_component firstComponent = null;
		if(subTargets.Count >0 ){firstComponent = subTargets[0] as ship_component;}
		
		for(int i = 0; i<subTargets.Count; i++){
	
			ship_component component = subTargets[i] as ship_component;
			ensemble[i] = component;
			
			//Check if other components are the same - if this is the case, we can send a multiselect message to Detailscanner
			if(component.gameObject.name != firstComponent.gameObject.name){
				allSameName = false;
			}
			
		}
		
		// When the last sub-selection is removed the scanner shows its empty message.
		if(ensemble.Length == 0){
			detailScanner.SetEmptyMessage(true);
			
		}else if(allSameName && ensemble[0].GetShipAI().gameObject.tag == ProjectInfo.playerFaction.ToString() && ensemble[0].Controllable()){
			detailScanner.GenerateComponentControls(ensemble);
		}else{
			detailScanner.GenerateShipStatus(ensemble);
		}
		
	}
	
	
	//Creates the selection square, attached to the target object
	public virtual void CreateSelection(Transform[] selections, Transform selectionParent){
	
		// Bounds corner offsets drop z so the markers sit on the target's plane; each corner
		// marker is rotated a further 90 degrees so its shape points outward. Example: center
		// (0,0), extents (2,1) puts markers at (-2,-1), (-2,1), (2,1) and (2,-1).
		Vector3 localificator = totalBounds.center - new Vector3(totalBounds.extents.x, totalBounds.extents.y, 0);
		selections[0] = (Instantiate(selectionShape, selectionParent.TransformPoint(localificator), selectionParent.rotation) as GameObject).transform;
		selections[0].parent = selectionParent;
		selections[0].gameObject.layer = selectionLayer;

		localificator = totalBounds.center - new Vector3(totalBounds.extents.x, totalBounds.extents.y*-1, 0);
		selections[1] = (Instantiate(selectionShape, selectionParent.TransformPoint(localificator), selectionParent.rotation) as GameObject).transform;
		selections[1].Rotate(0, 0, 270);
		selections[1].parent = selectionParent;
		selections[1].gameObject.layer = selectionLayer;
		

		localificator = totalBounds.center - new Vector3(totalBounds.extents.x*-1, totalBounds.extents.y*-1, 0);
		selections[2] = (Instantiate(selectionShape, selectionParent.TransformPoint(localificator), selectionParent.rotation) as GameObject).transform;
		selections[2].Rotate(0, 0, 180);
		selections[2].parent = selectionParent;
		selections[2].gameObject.layer = selectionLayer;
	
		localificator = totalBounds.center - new Vector3(totalBounds.extents.x*-1, totalBounds.extents.y, 0);
		selections[3] = (Instantiate(selectionShape, selectionParent.TransformPoint(localificator), selectionParent.rotation) as GameObject).transform;
		selections[3].Rotate(0, 0, 90);
		selections[3].parent = selectionParent;
		selections[3].gameObject.layer = selectionLayer;
	
	}
	
	//Create the sub (multiple) selections
	public virtual void CreateSubSelection(Transform selectionParent){
	
		Transform[] tempSelection = new Transform[4];
		
		Vector3 localificator = totalBounds.center - new Vector3(totalBounds.extents.x, totalBounds.extents.y, 0);
		tempSelection[0] = (Instantiate(selectionShape, selectionParent.TransformPoint(localificator), selectionParent.rotation) as GameObject).transform;
		tempSelection[0].parent = selectionParent;
		tempSelection[0].gameObject.layer = selectionLayer;

		localificator = totalBounds.center - new Vector3(totalBounds.extents.x, totalBounds.extents.y*-1, 0);
		tempSelection[1] = (Instantiate(selectionShape, selectionParent.TransformPoint(localificator), selectionParent.rotation) as GameObject).transform;
		tempSelection[1].Rotate(0, 0, 270);
		tempSelection[1].parent = selectionParent;
		tempSelection[1].gameObject.layer = selectionLayer;
		

		localificator = totalBounds.center - new Vector3(totalBounds.extents.x*-1, totalBounds.extents.y*-1, 0);
		tempSelection[2] = (Instantiate(selectionShape, selectionParent.TransformPoint(localificator), selectionParent.rotation) as GameObject).transform;
		tempSelection[2].Rotate(0, 0, 180);
		tempSelection[2].parent = selectionParent;
		tempSelection[2].gameObject.layer = selectionLayer;
	
		localificator = totalBounds.center - new Vector3(totalBounds.extents.x*-1, totalBounds.extents.y, 0);
		tempSelection[3] = (Instantiate(selectionShape, selectionParent.TransformPoint(localificator), selectionParent.rotation) as GameObject).transform;
		tempSelection[3].Rotate(0, 0, 90);
		tempSelection[3].parent = selectionParent;
		tempSelection[3].gameObject.layer = selectionLayer;
		
		subSelections.Add(tempSelection);
	
	}
	
	// The four corners of a mesh box that its two opposite pairs (+ + +, - - -; + - -, - + +) leave out, sent
	// through the child's transform into the bounds; TargetCamera adds its children's boxes the same way.
	static readonly Vector3[] otherCorners = { new Vector3(1, 1, -1), new Vector3(-1, -1, 1), new Vector3(1, -1, 1), new Vector3(-1, 1, -1) };
	public static void EncapsulateOtherCorners(ref Bounds bounds, Transform child, Bounds box){
		foreach(Vector3 corner in otherCorners)
			bounds.Encapsulate(child.TransformPoint(box.center + Vector3.Scale(box.extents, corner)));
	}
	
	public virtual void AddChildrenToBounds(Transform child){
		foreach (Transform childTransform in child){
			// Only layer 9 children grow the bounds, and recursion stops at any child not on layer
			// 9.
			if(childTransform.gameObject.layer == 9){
		    	
				MeshFilter meshFilter = childTransform.GetComponent(typeof(MeshFilter)) as MeshFilter;
				
				if(meshFilter){
					Mesh mesh = meshFilter.sharedMesh;
					// All eight corners of the child mesh box are sent through its transform
					// so rotated or scaled children are covered.
					Vector3 max = childTransform.TransformPoint(new Vector3(mesh.bounds.center.x + mesh.bounds.extents.x,mesh.bounds.center.y + mesh.bounds.extents.y,mesh.bounds.center.z + mesh.bounds.extents.z));
					Vector3 min = childTransform.TransformPoint(new Vector3(mesh.bounds.center.x - mesh.bounds.extents.x,mesh.bounds.center.y - mesh.bounds.extents.y,mesh.bounds.center.z - mesh.bounds.extents.z));
					Vector3 max2 = childTransform.TransformPoint(new Vector3(mesh.bounds.center.x + mesh.bounds.extents.x,mesh.bounds.center.y - mesh.bounds.extents.y,mesh.bounds.center.z - mesh.bounds.extents.z));
					Vector3 min2 = childTransform.TransformPoint(new Vector3(mesh.bounds.center.x - mesh.bounds.extents.x,mesh.bounds.center.y + mesh.bounds.extents.y,mesh.bounds.center.z + mesh.bounds.extents.z));
					
					totalBounds.Encapsulate(max);
					totalBounds.Encapsulate(min);
					
					totalBounds.Encapsulate(max2);
					totalBounds.Encapsulate(min2);
					EncapsulateOtherCorners(ref totalBounds, childTransform, mesh.bounds);
				}
				
				AddChildrenToBounds(childTransform);
			}
		}
	}
	
	//
	//Ignore this frames selections - used when scripts arent working and such
	//
	
	public virtual void IgnoreThisFrame(){
		ignoreInput = true;
	}
	
	public virtual IEnumerator DoubleClick(){
		clickCount++;
		float timer = 0;
		while(timer < ProjectInfo.doubleclickSpeed){
					
			// A second click within doubleclickSpeed deselects everything; the count is reset
			// at once, so one double click starts one deselect.
			if(clickCount > 1){
				clickCount = 0;
				StartCoroutine(WaitAndDeselectAll());
			}
			
			timer += Timer.deltaTime;
			yield return null;
		}
		// Resets the count once the double-click window has passed.
		clickCount = 0;
	}

	public virtual void AlternativeSelectionPossible(bool toggle){
		alternativeSelectionPossible = toggle;
	}
	
	public virtual bool AlternativeSelectionPossible(){
		return alternativeSelectionPossible;
	}
	
	public virtual void EnableMultipleSelection(){
		multiSelect = true;
	}
	
	public virtual RaycastHit GetCurrentHit(){
		return currentHit;
	}
	
	public virtual Transform GetCurrentTarget(){
		return currentTarget;
	}
	
	public virtual bool IsForcingSelection(){
		return forcingSelection;
	}
	
	public virtual void GUIActive(bool state){
		guiActive = state;
	}
	
	public virtual ArrayList GetSubTargets(){
		return subTargets;
	}
	
	//
	//Draws the actual bound in editor for debugging
	//
	public virtual void OnDrawGizmosSelected(){
		Vector3 center = totalBounds.center;
		Vector3 size = totalBounds.size;
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(center, size);
		
	}
}

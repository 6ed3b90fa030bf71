/*
 * Sets up a fighter ship and later tears it down. Awake finds the "hull" child, locks its
 * rigidbody so it moves only in the XY plane, collects hull colliders on layers 9 and 15, and
 * caches the drag values, Damageable and ShipAI. Start creates a nav marker in scenes whose name
 * starts with "space", marks the ship as player-controlled when its tag matches the player
 * faction, and hides non-player ships that have no watchers. ZeroHealth spawns an explosion sized
 * to the hull and destroys the ship.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FighterInfo : ShipInfo{
	public FighterInfo(){
	}
	public override void Awake(){
		watchers = new ArrayList();
		hull= this.transform.Find("hull");
		// Only Z position and X/Y rotation are frozen, so the hull slides in the XY plane and
		// turns only about Z.
		hull.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;

		Collider child;
		IEnumerator colliders = hull.gameObject.GetComponentsInChildren(typeof(Collider)).GetEnumerator();
		while(colliders.MoveNext()){
			child = colliders.Current as Collider;
			if(child.gameObject.layer == 9 || child.gameObject.layer == 15){
				subCollidersList.Add(child);
			}
		}
		subColliders = subCollidersList.ToArray(typeof(Collider)) as Collider[];
		damageable = hull.GetComponent("Damageable") as Damageable;
		originalDrag = hull.rigidbody.drag;
		originalAngularDrag = hull.rigidbody.angularDrag;
		shipAI = GetComponent("ShipAI") as ShipAI;
	}
	public override void ZeroHealth(SelectShip hullManager){
		float size;
		float width = hull.renderer.bounds.size.x;
		float height = hull.renderer.bounds.size.y;
		// The explosion scale is the larger of the hull renderer's world X and Y extents plus 20%:
		// for example, 4 by 10 gives 12.
		if(width<=height){
      size = height;
		}
		else{
      size = width;
		}
		size *= 1.2f;
		EnergyImpact expl = (GameObject.Instantiate (ProjectInfo.shipExplosion,hull.transform.position,hull.transform.rotation) as GameObject).GetComponent("EnergyImpact") as EnergyImpact;
		expl.transform.localScale = new Vector3(size,size,size);
			//ship and the explosion effect
			
			Destroy(gameObject);
			// The camera target is cleared here so the camera and detail scanner don't keep a
			// reference to the destroyed ship.
			if((ProjectInfo.targetCamera.CurrentTarget() == gameObject)){ //deselect if current target
				ProjectInfo.targetCamera.NoTarget();
				ProjectInfo.selector.detailScanner.DeleteExistingControls();
			}

	}
	public override IEnumerator Start(){
		if(!navline && Application.loadedLevelName.StartsWith("space")){
			navline = (GameObject.Instantiate(Resources.Load("navTarget"),transform.position + Vector3.forward * navLineZ, Quaternion.identity) as GameObject).GetComponent("NavlineManager") as NavlineManager;
			navline.gameObject.layer = 15;
			SpaceInfo.AddShipToScene(this);
		}
		if(navline){
			navline.transform.parent = transform;
		}
		// The tag is compared with the name of the player faction, so a renamed tag won't count as
		// player-controlled.
		if(gameObject.tag == ProjectInfo.playerFaction.ToString()){
			controlledByPlayer = true;
		}
		// Hidden non-player ships wait one frame before hiding the navline, if they have one.
		if (!controlledByPlayer && watchers.Count == 0) {
			hull.BroadcastMessage ("ToggleVisibility", false , SendMessageOptions.DontRequireReceiver);
			yield return null;
			if(navline)
				navline.StartCoroutine(navline.ToggleVisibility(false));
		}
		checkingStatus = false;
	}
}

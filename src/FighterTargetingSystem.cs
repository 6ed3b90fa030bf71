/*
 * Aims a fighter bay's fighters each frame. Targets are re-evaluated on a timer unless the player
 * has placed manual targets. For a selected, player-controlled ship, a "Secondary" click drops a
 * targetX marker, either parented to the object hit or at the mouse's world point. Markers are
 * held in xTargets slots that run parallel to targetEmitters; currentTarget picks the slot a click
 * fills. Markers are kept on the ship's z plane and joined to the ship by scrolling lines.
 * SetTarget then passes specificTarget to the host bay, but only when it has changed.
 */
using UnityEngine;
/*handles the pointing of ships in the right direction and firing when appropriate*/
[System.Serializable]
public class FighterTargetingSystem : TargetingSystem{
	public FighterTargetingSystem(){
	}
	// Update is called once per frame
	public override void Update () {
		if(!hostComponent){ return; }
		if(ProjectInfo.docked){ return; }
		// evaluationCounter adds up seconds. Once it passes ProjectInfo.aiPollingSpeed it triggers
		// one automatic evaluation and resets to 0.
		if (evaluationCounter > ProjectInfo.aiPollingSpeed && !manualTargeting){
			EvaluateTargets(); evaluationCounter = 0;
		} else {evaluationCounter += Time.deltaTime;}
		
		int i = 0;
		
		if(controlledByPlayer){
			if(hostComponent.IsSelected()){
				if(manualTargeting){
					for(i = 0; i<xTargets.Length; i++){
						if(xTargets[i]){
							xTargets[i].active = true;
							targetEmitters[i].enabled = true;
						}
					}
				}
				if(Input.GetButtonDown("Secondary")){	//exact pointing at locations
					directionToPoint = Vector3.zero;
					ProjectInfo.selector.IgnoreThisFrame();
					manualTargeting = true;
					// When multipleTargeting is off, earlier manual markers (layer 11) are
					// destroyed and the slot array is rebuilt to the emitter count.
					if(!multipleTargeting){
						foreach(GameObject marker in xTargets)if(marker && marker.layer == 11) Destroy(marker);
						xTargets = new GameObject[targetEmitters.Length];
					}
					
					RaycastHit hit;
					if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, ProjectInfo.visibleObjectMask)){
						GameObject newTarget = null;
						// Hits on transform.parent.parent or any of its descendants are ignored,
						// so clicking your own ship places no marker.
						if(hit.transform != transform.parent.parent && !hit.transform.IsChildOf(transform.parent.parent)){	//or at objects
							targetEmitters[currentTarget].enabled = true;
							target = hit.transform.gameObject;
							if(xTargets[currentTarget])Destroy(xTargets[currentTarget]);
							newTarget = (GameObject.Instantiate(Resources.Load("targetX"), hit.point, Quaternion.identity) as GameObject);
							newTarget.transform.parent = target.transform;
							newTarget.layer = 11; 	//set it to layer 11 so the targeting system can differenciate between manual/specific targeting types
							xTargets[currentTarget] = newTarget;
							specificTarget = newTarget;
							multipleTargeting = true;
						}
					} else {
						if(xTargets[currentTarget] && xTargets[currentTarget].layer == 11)Destroy(xTargets[currentTarget]);
						// When the ray misses, a free, unparented marker goes at the mouse's world
						// point, flattened to z = 0.
						Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
						mousePos.z = 0;
						GameObject newTarget = (GameObject.Instantiate(Resources.Load("targetX"), mousePos, Quaternion.identity) as GameObject);
						newTarget.layer = 11;
						xTargets[currentTarget] = newTarget;
						specificTarget = newTarget;
					}
				}
			}else {
				// Deselection hides every marker and its line, and resets the slot cursor.
				if(manualTargeting && xTargets[i] && xTargets[i].active){
					for(i = 0; i<xTargets.Length; i++){
						if(xTargets[i]){
							xTargets[i].active = false;
							targetEmitters[i].enabled = false;
						}
					}
					currentTarget = 0;
				}
			}
			// currentTarget advances every frame and wraps to 0 after the last emitter; with 3
			// emitters it runs 0, 1, 2, 0. The slot a click fills therefore depends on the frame
			// it lands on.
			if(currentTarget < targetEmitters.Length-1){
				currentTarget += 1;
			}else {
				currentTarget = 0;
			}
			if(manualTargeting){
				for(i = 0; i<xTargets.Length; i++){
					if(xTargets[i]){
						Vector3 targetPos = xTargets[i].transform.position;
						targetPos.z = transform.position.z;
						xTargets[i].transform.position = targetPos;
						if(xTargets[i].transform.parent)xTargets[i].transform.rotation = Quaternion.identity;
						// For player ships, a marker parented to a layer-15 object is removed. The
						// return also skips SetTarget for this frame.
						if(xTargets[i].transform.parent && xTargets[i].transform.parent.gameObject.layer == 15 && controlledByPlayer){
							Destroy(xTargets[i]);
							target = null;
							targetEmitters[i].enabled = false;
							return;
						}
						if(hostComponent.IsSelected()){
							float dist = Vector3.Distance(transform.position, xTargets[i].transform.position);
							Vector3 travelDir = (xTargets[i].transform.position - transform.position).normalized;
							Ray dirRay = new Ray(transform.position, travelDir);
							// The line starts targetStartHedge along the ray and stops
							// targetEndHedge short of the marker: with dist 10 and hedges 1 and 2,
							// it spans points 1 to 8.
							targetEmitters[i].SetPosition(0,dirRay.GetPoint(targetStartHedge));
							targetEmitters[i].SetPosition(1,dirRay.GetPoint(dist-targetEndHedge));
							// The texture repeats once per unit of distance. Lowering the offset
							// each frame scrolls the pattern.
							targetEmitters[i].material.mainTextureScale = new Vector2(dist, 0);
							targetEmitters[i].material.mainTextureOffset = targetEmitters[i].material.mainTextureOffset - new Vector2(Time.deltaTime * targetOffsetSpeed ,0);    //animate the target line
						}
					}else {
						target = null;
						targetEmitters[i].enabled = false;
					}
				}
			}
		}
		SetTarget();
	}
	
	public override void SetTarget(){
		component_fighterbay bay = hostComponent as component_fighterbay;
		// Comparing with previousTarget makes bay.SetTarget fire only on a change, including a
		// change to null.
		if(specificTarget != previousTarget){
			bay.SetTarget(specificTarget);
			previousTarget = specificTarget;
		}
	}
}

/*
 * When a non-hostile "hull" ship on layer 9 leaves this trigger, it becomes the agent and a dialog
 * naming TheDreamPursuesEvent is spawned. That coroutine spawns theDream behind the agent,
 * inactive, and aligns its hull. It hands the ShipAI to spaceTutorial, jumps the hull in and
 * activates it. It then queues a SpaceTutorial4 dialog, which sets a new objective and destroys
 * this trigger.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TheDreamPursues : MonoBehaviour{
	public string titleName;
	public float waitTimeAfter;
	public string secondFunction = "";
	
	protected GameObject agent;
	
	/// <summary>
	/// Set once and never cleared, so each instance fires at most once.
	/// </summary>
	bool alreadyTriggered;
	
	public GameObject theDream;
	public float spawnDistance = 50;
	
	public SpaceTutorial spaceTutorial;
	
	public virtual void OnTriggerExit(Collider target){
		if (target && target.transform.gameObject.layer == 9 && target.attachedRigidbody.gameObject.name == "hull" && !alreadyTriggered){
			if (target.attachedRigidbody.gameObject.tag == "hostile")
				return;
			agent = target.attachedRigidbody.gameObject;
			// The callback name comes from the runtime type, giving "TheDreamPursuesEvent" here.
			ProjectInfo.SpawnEventDialog(titleName, gameObject, this.GetType () + "Event", true);
			alreadyTriggered = true;
		}
	}
	
	public virtual IEnumerator TheDreamPursuesEvent (SpawnDialog dialog){
		if (agent){
			Vector3 agentLocation = agent.transform.position;
			agentLocation.z = 0;
			
			// With the default spawnDistance, this is 50 units along the agent's -right.
			Vector3 dreamLocation = agentLocation - agent.transform.right * spawnDistance;
			
			GameObject dream = (GameObject)Instantiate(theDream, dreamLocation, Quaternion.identity);
			dream.SetActiveRecursively(false);
			
			ShipInfo dreamInfo = (ShipInfo)dream.GetComponent(typeof(ShipInfo));
			
			dream.transform.parent = theDream.transform.parent;
			
			Vector3 hullPosition = dreamInfo.hull.position;
			hullPosition.z = 0;
			dreamInfo.hull.position = hullPosition;
			dreamInfo.hull.rotation = Quaternion.FromToRotation(dream.transform.right, agent.transform.right);
			Vector3 hullAngles = dreamInfo.hull.eulerAngles;
			// Zeroing x keeps the rotation within the play plane.
			hullAngles.x = 0;
			dreamInfo.hull.eulerAngles = hullAngles;
			
			spaceTutorial.dream = (ShipAI)dream.GetComponent(typeof(ShipAI));
			
			yield return new WaitForSeconds(0.2f);
			
			SpaceInfo.JumpIn(dreamInfo.hull);
			
			yield return new WaitForSeconds(0.1f);
			
			dream.SetActiveRecursively(true);

			yield return new WaitForSeconds(4);
			ProjectInfo.SpawnEventDialog("Space Tutorial 4", gameObject, "SpaceTutorial4", false);
		}
	}
	
	public virtual void SpaceTutorial4(){
		ProjectInfo.NewObjective("Reach the Martzia system alive");
		Destroy(gameObject);
	}
}

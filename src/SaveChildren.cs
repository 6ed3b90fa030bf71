/*
 * Carries ships across scene changes. The object survives loads and ignores shipyard scenes and
 * the first other load it sees. On the next load it moves each child ship onto the same-named
 * placeholder in the player's top-level fleet, then destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class SaveChildren : MonoBehaviour
{
	/// <summary>
	/// Turns the first non-shipyard load after this object exists into a no-op, so the transfer
	/// waits for the following load.
	/// </summary>
	public bool preventImmediate = true;

	public virtual void Start()
	{
        // Keeps the carrier and its child ships alive through scene loads.
        DontDestroyOnLoad(this);
	}

	public virtual void OnLevelWasLoaded()
	{
		// Do not exec injection if in shipyard scene
		if(Application.loadedLevelName.StartsWith("shipyard"))
			return;
		if(preventImmediate)
		{
            print(gameObject.name+" Preventing immediate destruction! "+Time.time);
			preventImmediate = false;
		}
		else
		{
			GameObject destination = null;
			// Destination is the last top-level player-tagged object other than this one; if none
			// exists (a menu scene), nothing is transferred and this carrier goes with its ships.
			foreach(GameObject gob in GameObject.FindGameObjectsWithTag(ProjectInfo.playerFaction.ToString()))
			{
				if(!gob.transform.parent && gob != gameObject)
				{
					destination = gob;
				}
			}
            print(gameObject.name+" identified "+destination+" as destination fleet for incoming ships "+Time.time);
			if(destination) foreach(Transform placeholder in destination.transform)
			{
				foreach(Transform ship in transform)
				{
					if(ship.gameObject.name == placeholder.gameObject.name)
					{
						Transform hull = ship.transform.Find("hull");
						if(!hull)
						{
							print("no hull on "+ship.name);
							continue;
						}
							
						hull.position = placeholder.position;
						hull.rotation = placeholder.rotation;
						// Clears motion carried over from the old scene so the ship arrives at
						// rest.
						hull.rigidbody.velocity = new Vector3(0,0,0);
                        hull.rigidbody.angularVelocity = new Vector3(0,0,0);

						// Reparenting before the Destroy below keeps the ship from being destroyed
						// along with the carrier.
						ship.parent = destination.transform;
                        print(ship.name+" assigned to be a part of "+destination.name);
						ship.gameObject.SetActiveRecursively(true);
                        // Reruns Start on the hull's scripts now that they are active in the new
                        // fleet.
                        hull.BroadcastMessage("Start",SendMessageOptions.DontRequireReceiver);
                        ShipAI childShipAI = (ShipAI)ship.GetComponent(typeof(ShipAI));
						ship.BroadcastMessage("ToggleVisibility",false,SendMessageOptions.DontRequireReceiver);
						// Destroy is deferred to the end of the frame, so the outer loop over the
						// destination's children carries on.
						Destroy(placeholder.gameObject);
					}
				}
			}

			Destroy(gameObject);
		}
	}

}

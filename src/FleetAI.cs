/*
 * Coordinates a fleet. It keeps arrays of its own ships, the enemy ships in range, those enemies'
 * components and its missile-guarding targeting systems. Each array is rebuilt from a backing
 * ArrayList whenever a register, add or remove call changes that list. For fleets not tagged as
 * the player faction, Start runs a coroutine that compares the fleet's summed threat with the
 * enemies' each poll; when outmatched, it jumps one inactive reserve ship in beside an enemy.
 * IncomingMissile hands a missile to every live guardian, and the getters hand out the current
 * arrays.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FleetAI : MonoBehaviour
{
    //test:
    ArrayList shipsInFormationList;
    /// <summary>
    /// Stays null until the first AddToFleet, and PlotNextJump waits one frame at a time while it
    /// is null.
    /// </summary>
    ShipAI[] shipsInFormation;
    ArrayList nearbyShipsList;
    ArrayList nearbyComponentsList;
	/// <summary>
	/// Starts empty so the enemy threat sum can run before any enemy registers; nearbyComponents
	/// has no such start and stays null until the first register or unregister call.
	/// </summary>
	ShipAI[] nearbyShips = new ShipAI[0];
    ship_component[] nearbyComponents;
	protected ArrayList mGuardiansList = new ArrayList();
    protected TargetingSystem[] mGuardians = new TargetingSystem[0];
    /// <summary>
    /// Seconds between reinforcement checks once the fleet has ships; it is read on every pass, so
    /// a change takes effect after the current wait.
    /// </summary>
    public float howOftenToPollReinforcements = 15f;
    private int myThreatLevel;
    private int theirThreatLevel;
    /// <summary>
    /// The reserve ship picked in the current poll, or null when no help is needed or no reserve is
    /// left.
    /// </summary>
    private ShipAI candidateForJump;

    public virtual void Awake()
    {
        shipsInFormationList = new ArrayList();
        nearbyShipsList = new ArrayList();
        nearbyComponentsList = new ArrayList();
    }

    public virtual void Start()
    {
        // Player-faction fleets never call in reinforcements on their own.
        if(gameObject.tag!=ProjectInfo.playerFaction.ToString())
        {
            StartCoroutine("PlotNextJump");    
        }
    }

    public virtual IEnumerator PlotNextJump()
    {
        while (true)
        {
            if (shipsInFormation != null)
            {
                myThreatLevel = 0;
                theirThreatLevel = 0;
                foreach (ShipAI ship in shipsInFormation)
                {
                    // Only ships with more than one child transform count toward the fleet's own
                    // strength.
                    if (ship && ship.transform.childCount > 1)
                    {
                        myThreatLevel += ship.threatLevel;
                    }
                }
                foreach (ShipAI ship in nearbyShips)
                {
                    if (ship)
                    {
                        theirThreatLevel += ship.threatLevel;
                    }
                }
                if (theirThreatLevel > myThreatLevel)
                {
                    ArrayList shipsOfRightType = new ArrayList();
                    foreach (ShipAI ship in shipsInFormation)
                    {
                        // A ship whose hull object is inactive counts as still in reserve, and
                        // only those can be jumped in.
                        if (ship && !ship.GetHull().gameObject.active)
                        {
                            shipsOfRightType.Add(ship);
                        }
                    }
                    var threatLevelDifference = theirThreatLevel - myThreatLevel;
                    var closestThreatDistance = 9999999;
                    ShipAI mostLikelyCandidate = null;
                    // Picks the reserve whose threat is nearest the shortfall: with a shortfall of
                    // 30 and reserves of 10, 25 and 50, the distances are 20, 5 and 20, so the 25
                    // ship is chosen; the strict < keeps the first of equal matches.
                    foreach (ShipAI shipOfRightType in shipsOfRightType)  
                    {
                        var threatDistance = Mathf.Abs(threatLevelDifference - shipOfRightType.threatLevel);
                        if (threatDistance < closestThreatDistance)
                        {
                            mostLikelyCandidate = shipOfRightType;
                            closestThreatDistance = threatDistance;
                        }
                    }
                    candidateForJump = mostLikelyCandidate;
                }
                else
                {
                    candidateForJump = null;
                }
                if (candidateForJump)
                {
                    bool positionConfirmed=false;
                    Vector3 spawnPoint = Vector3.zero;
                    ShipAI enemyToTarget = null;
                    foreach (ShipAI enemyShip in nearbyShips)
                    {
                        if (enemyShip)
                        {                            
						    // Each enemy gets up to six random tries before the search moves on to
						    // the next enemy.
						    int numberOfTriesToAttempt= 6;
                            int count=0;
							while(count < numberOfTriesToAttempt)
							{
								// The offset lies in a square of side 2 × jumpRadius around the
								// enemy hull in the x-y plane; with jumpRadius 10, x and y land
								// within ±10 of the enemy.
								spawnPoint = enemyShip.GetHull().position+new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),0)*candidateForJump.jumpRadius;
								positionConfirmed=true;
				
								foreach (ShipAI ship in nearbyShips)
								{
									if(ship  && ship != enemyShip)
									{
										// The point is confirmed only while every other nearby ship
										// lies farther than jumpRadius from it; each try starts over.
										if(Vector3.Distance(spawnPoint,ship.GetHull().position)<=candidateForJump.jumpRadius)
										{
											positionConfirmed=false;
										}
									}
								}
								if(positionConfirmed)
								{
									enemyToTarget = enemyShip;
                                    break;
								}
                                count++;
							}
                        }
						// The zero check also rejects a point that happens to land exactly on the
						// origin.
						if(positionConfirmed && spawnPoint != Vector3.zero)
                        {
                            Transform candidateTarget = candidateForJump.transform.Find("navTarget(Clone)");
                            Transform candidateHull = candidateForJump.GetHull();
                            candidateHull.position = spawnPoint;
							// Flattens z so the hull sits on the z = 0 plane whatever the enemy's
							// depth.
							candidateHull.position = new Vector3(candidateHull.position.x,candidateHull.position.y,0);
                            candidateHull.rotation = Quaternion.identity;
                            Vector3 directionToEnemy = (enemyToTarget.GetHull().position-candidateHull.position).normalized;
                            // With rotation reset to identity the hull's right axis is world x, so
                            // this turns that axis toward the enemy; the preference turns below
                            // add a fixed offset about z.
                            candidateHull.rotation = Quaternion.FromToRotation(candidateHull.transform.right,directionToEnemy.normalized);
                            if(candidateForJump.combatPreference==CombatPreferences.right)
                            {
                                candidateHull.transform.Rotate(0, 0, 90);
                            }
                            else if(candidateForJump.combatPreference==CombatPreferences.left)
                            {
                                candidateHull.transform.Rotate(0, 0, -90);
                            }
                            else if(candidateForJump.combatPreference==CombatPreferences.infront)
                            {
                                candidateHull.transform.Rotate(0, 0, 180);
                            }
                            // The arriving ship takes on this fleet's tag.
                            candidateForJump.gameObject.tag = gameObject.tag;
                            SpaceInfo.JumpIn(candidateHull);
                            // The ship is activated only half a second after JumpIn, and its nav
                            // target is moved onto the hull after that.
                            yield return new WaitForSeconds(.5f);
                            candidateForJump.gameObject.SetActiveRecursively(true);
                            candidateTarget.position = candidateHull.position;
                            // At most one reinforcement jumps per poll.
                            break;
                        }
                    }
                }                
                yield return new WaitForSeconds(howOftenToPollReinforcements);
            }
            else
            {
                yield return null;
            }
        }
    }

    public virtual void RegisterEnemyShip(ShipAI ship)
    {
        if (!nearbyShipsList.Contains(ship))
            nearbyShipsList.Add(ship);
        nearbyShips = (ShipAI[])nearbyShipsList.ToArray(typeof(ShipAI));
        for (var i = 0; i < nearbyComponentsList.Count; i++)
        {
            // The cast makes == use Unity's null check, so destroyed components are purged; i--
            // keeps the index on the element that slid down.
            if ((ship_component)nearbyComponentsList[i] == null)
            {
                nearbyComponentsList.RemoveAt(i);
                i--;
            }
        }
        // The newly registered ship's components go to the front of the list.
        nearbyComponentsList.InsertRange(0, ship.GetComponentsInChildren(typeof(ship_component)));
        nearbyComponents = (ship_component[])nearbyComponentsList.ToArray(typeof(ship_component));
    }

    public virtual void UnregisterEnemyShip(ShipAI ship)
    {
        nearbyShipsList.Remove(ship);
        nearbyShips = (ShipAI[])nearbyShipsList.ToArray(typeof(ShipAI));
        // Iterates the old array rather than the list, so removing from the list here is harmless;
        // a component belongs to the ship when its parent's parent is the ship's object.
        foreach(ship_component component in nearbyComponents)
        {
            if(component && component.transform.parent.parent.gameObject==ship.gameObject)
            {
                nearbyComponentsList.Remove(component);
            }
        }
        nearbyComponents = (ship_component[])nearbyComponentsList.ToArray(typeof(ship_component));
    }

    public virtual void AddToFleet(ShipAI ship)
    {
        //this is a bit over complicated, but using arrays in the ship for test purposes
        if (!shipsInFormationList.Contains(ship))
            shipsInFormationList.Add(ship);
        // PlotNextJump starts doing real work once this array exists.
        shipsInFormation = (ShipAI[])shipsInFormationList.ToArray(typeof(ShipAI));
    }

    public virtual void RemoveFromFleet(ShipAI ship)
    {
        shipsInFormationList.Remove(ship);
        shipsInFormation = (ShipAI[])shipsInFormationList.ToArray(typeof(ShipAI));
        // AddToFleet never adds a ship twice, so one Remove clears it; this line only prints a
        // diagnostic.
        if (shipsInFormationList.Contains(ship)) print("but it's still there!");
    }

    public virtual void UnregisterComponent(ship_component component)
    {
        nearbyComponentsList.Remove(component);
        nearbyComponents = (ship_component[])nearbyComponentsList.ToArray(typeof(ship_component));
    }

    public virtual void RegisterMissileGuardian(TargetingSystem system)
    {
        if (mGuardiansList==null) print("no list");
        // There is no duplicate check, so a system registered twice is retargeted twice per
        // missile.
        mGuardiansList.Add(system);
        mGuardians = (TargetingSystem[])mGuardiansList.ToArray(typeof(TargetingSystem));
    }

    public virtual void IncomingMissile(Missile missile)
    {
        // foreach reads mGuardians once, so rebuilding it below for a destroyed guardian doesn't
        // disturb this loop; every live guardian is pointed at the same missile.
        foreach (TargetingSystem guardian in mGuardians)
        {
            if (guardian)
            {
                print(gameObject.name+" referring "+guardian.gameObject.name+" to the task "+Time.time);
                guardian.SetOverrideTarget(missile.gameObject);
            }
            else
            {
                mGuardiansList.Remove(guardian);
                mGuardians = (TargetingSystem[])mGuardiansList.ToArray(typeof(TargetingSystem));
            }
        }
    }

    public virtual ShipAI[] GetNearbyShips()
    {
        // Hands out the array itself; later registrations replace it with a new array instead of
        // changing this one.
        return nearbyShips;
    }

    public virtual ShipAI[] GetShipsInFleet()
    {
        return shipsInFormation;
    }

    public virtual ship_component[] GetNearbyComponents()
    {
        return nearbyComponents;
    }
}

/*
 * Picks a random next waypoint from a list of links, so routes branch when several exist.
 */
using UnityEngine;

[System.Serializable]
public class Waypoint : MonoBehaviour
{
	
	public		Waypoint[] 		nextWaypoints;
	
	public virtual Transform NextLink()
	{
		int link = Random.Range(0, nextWaypoints.Length);
		
		return nextWaypoints[link].transform;
	}

	public virtual bool HasLinks()
	{
		return (nextWaypoints.Length > 0);
	}
	 
} // class Waypoint

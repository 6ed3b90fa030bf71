/*
 * Lists the player faction's ships in the scene as ShipStatus rows stacked below the left column,
 * or hides the three text columns when ProjectInfo.docked is set. Start then passes a halved
 * faction color to VERTEXCOLORSET.Set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FleetManager : MonoBehaviour
{
	public TextMesh leftColumn;
	public TextMesh rightColumn;
	public TextMesh centerColumn;
	public float textSpacing = 0.5f;
	public ShipStatus shipStatusObject;
	
	private ArrayList shipInfoList;
	
	public virtual void Start () {
		if (!ProjectInfo.docked)
		{
			ConstructListOfShips();
		}
		else
		{
			leftColumn.gameObject.active = false;
			rightColumn.gameObject.active = false;
			centerColumn.gameObject.active = false;
		}
		
		// Dividing a Color by 2 halves every channel, alpha included.
		Color startColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString()) / 2f;
		MeshFilter meshFilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		VERTEXCOLORSET.Set(meshFilter, startColor);
	}

	public virtual void ConstructListOfShips () {
		Vector3 curPos = leftColumn.transform.position;
		
		// Rows start half a spacing down, then step a full spacing each. With y = 2 and spacing
		// 0.5, rows land at 1.25, 0.75 and 0.25.
		curPos.y = curPos.y - textSpacing/2;
		
		ShipInfo[] allShipsInSystem = SpaceInfo.FindShipsInScene(ProjectInfo.playerFaction);
		
		for (
			int shipIndex = 0; 
			shipIndex < allShipsInSystem.Length; 
			shipIndex++)
		{
			curPos.y = curPos.y - textSpacing;
			ShipStatus shipStatusObj = (ShipStatus)Instantiate(shipStatusObject, curPos, Quaternion.identity);
			// Parenting makes each row follow this panel's transform.
			shipStatusObj.transform.parent = transform;
			shipStatusObj.Initialize(allShipsInSystem[shipIndex]);
		}
	}
}

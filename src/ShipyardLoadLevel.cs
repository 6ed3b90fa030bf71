using UnityEngine;
[System.Serializable]
public class ShipyardLoadLevel : MonoBehaviour {

	public string level;
	public FadeGUITexture fader;
	public Camera guiCamera;
	
	private Color activeColor;
	private MeshFilter filter;
	
	public ShipyardLoadLevel()
	{
		level = string.Empty;
	}
	
	// Use this for initialization
	public virtual void Start () 
	{
		//Deactivate if we aren't in deep space
		if(!ProjectInfo.docked){
			// The button only works when docked, but Start still runs the positioning below after
			// deactivating.
			gameObject.SetActiveRecursively(false);
		}
		
		//Reposition to bottom right
		Vector3 realPosition = guiCamera.ViewportToWorldPoint(new Vector3(.975f, .04f, 0));
		realPosition.z = transform.position.z;
		transform.position = realPosition;
		
		activeColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString());
		filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		VERTEXCOLORSET.Set(filter, activeColor);
	}
	
	public virtual void ClickDown ()
	{
		//Check if output is there, if there is a ship, empty out output!
		ProjectInfo.targetCamera.NoTarget();
		// The docked ship is saved and leftover components returned before the level fade, so the
		// data goes out while the shipyard objects still exist.
		GameObject currentShip = GameObject.FindWithTag("current_ship");
		
		if(currentShip){
			ShipyardInfo.SaveShip(currentShip);
			ShipyardInfo.ReturnDerelictComponents();
			
		}
		ProjectInfo.FadeToLevel(level);
	}
}

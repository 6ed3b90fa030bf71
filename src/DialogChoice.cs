/*
 * A yes or no button for a SpawnDialog, tinted with the player's faction color. A click sends
 * isYes to the dialog, and the yes button also answers true when Select is pressed.
 */
using UnityEngine;

[System.Serializable]
public class DialogChoice : MonoBehaviour
{
	public bool isYes;
	private SpawnDialog dialog;

	
	public virtual void Start()
	{
		Color color = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString());
		MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
			
		VERTEXCOLORSET.Set(filter, color);
	}
	
	public virtual void Initialize(SpawnDialog spawnedDialog)
	{
		dialog = spawnedDialog;
	}
	
	public virtual void Update()
	{
		if(isYes && Input.GetButtonDown("Select"))
			dialog.Respond(true);
	}
	
	public virtual void ClickDown(){
		if(dialog)
			dialog.Respond(isYes);
	}
	
}

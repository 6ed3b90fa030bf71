/*
 * A next button for a SpawnDialog, tinted with the player's faction color, that plays the enter
 * sound and calls Next when clicked.
 */
using UnityEngine;

[System.Serializable]
public class DialogNext : MonoBehaviour
{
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
	
	public virtual void ClickDown(){
		ProjectInfo.PlayEnter();
		// There is no null check here, so Initialize must have set dialog before a click.
		dialog.Next();
	}
	
}

/*
 * A previous button for a SpawnDialog, tinted with the player's faction color, that calls Prev on
 * click once Initialize has set the dialog.
 */
using UnityEngine;

[System.Serializable]
public class DialogPrev : MonoBehaviour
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
		if(dialog)
			dialog.Prev();
	}
	
}

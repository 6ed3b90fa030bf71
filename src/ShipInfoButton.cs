using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class ShipInfoButton : MonoBehaviour
{
	public TargetCamera targetCamera;
	private Color activeColor;
	private MeshFilter filter;

	public virtual void Start()
	{
		activeColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString());
		
		filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
			
		VERTEXCOLORSET.Set(filter, activeColor);
	}
	
	public virtual void ClickDown(){
		//{{--
		//Retrieve shipclass from the targetted object
		//--}}
		
		GameObject target = targetCamera.CurrentTarget();
		
		//{{--
		//Is this object an enemy?
		//--}}
		if(Resources.Load(RuntimeServices.op_Addition("Text/", target.name), typeof(TextAsset)))
			ProjectInfo.SpawnInfoDialog(target.name);
		
		//{{--
		//It's not, might be a player ship, maybe something even stranger...
		//--}}
		else{
			// Throws when the target has neither a text asset nor ShipInfo.
			ShipInfo shipInfo = (ShipInfo) target.GetComponent(typeof(ShipInfo));
			ProjectInfo.SpawnInfoDialog(shipInfo.shipClass);
		}
	}
}

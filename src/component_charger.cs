using UnityEngine;
using System.Collections;

//Charges up all its generators with energy.
[System.Serializable]
public class component_charger : ship_component 
{
	//How much energy to add.
	public float energyAdd = 15;
	//How quickly this is drained.
	public float energyAddRate = 1;
	//Local vars.
	private float adjustedAddRate;
	private float adjustedAdd;
	
	public new IEnumerator Start () 
	{
		yield return null;
		if(transform.parent)
			PowerUp();
	}
	
	//Start up.
	public override void PowerUp()
	{
		base.PowerUp();
		//Stop and restart all generators' energy refresh rate.
		foreach(component_generator generator in ship.Generators())
		{
			//Adjust the energy rate.
			//This scales down the speed energy is added if the generators' refresh rate is mismatched to the mod's.
			//Higher rates prevent that scaling.
			adjustedAddRate = generator.energyRefreshRate/energyAddRate;
			adjustedAdd = energyAdd * adjustedAddRate;
			
			generator.energyRefresh = generator.energyRefresh + adjustedAdd;
			generator.RefreshRates();
		}
	}
	
	public override void PowerDown()
	{
		base.PowerDown();
		foreach(component_generator generator in ship.Generators())
		{
			//Return the energy refresh to normal.
			adjustedAddRate = generator.energyRefreshRate/energyAddRate;
			adjustedAdd = energyAdd * adjustedAddRate;
			generator.energyRefresh = generator.energyRefresh - adjustedAdd;
			generator.RefreshRates();
		}
	}
	
	public override void Main(){}
}

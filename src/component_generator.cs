/*
 * Keeps an energy bank that starts full, refills on a timed loop while enabled, and pays out power
 * on request. Start fills the bank, copies the refresh amount and powers up when parented;
 * OnEnable registers with the ship and restarts the Recharge coroutine by name; OnDisable stops
 * it. RequestPower grants the full request or whatever remains, and tells active controls about
 * the change.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class component_generator: ship_component 
{    
	public float energyRefresh;
	private float modifiedEnergyRefresh;
	public float energyRefreshRate = 1.0f;
	
	public float energyBankCapacity;
	private float energyBankLevel;
	
	public override void Start()
	{
		energyBankLevel = energyBankCapacity;
		RefreshRates();
	
		if (transform.parent)
			PowerUp();
	}
	
	public override void OnEnable()
	{
		base.OnEnable();

		if (ship)
			ship.NewGenerator(this);

		if (energyRefresh > 0)
		{
			// Stopping first keeps repeated enabling from running two Recharge loops at once.
			StopCoroutine("Recharge");
			StartCoroutine("Recharge");
		}
	}
	
	public override void OnDisable()
	{
		base.OnDisable();

		StopCoroutine("Recharge");
	}
	
	public override IEnumerator Recharge()
	{
		while (true)
		{
			// Adds the refresh only if it fits, otherwise clamps: level 95, refresh 10 and
			// capacity 100 give 100.
			if (energyBankLevel + modifiedEnergyRefresh <= energyBankCapacity)
				energyBankLevel += modifiedEnergyRefresh;
			else
				energyBankLevel = energyBankCapacity;
		
			yield return new WaitForSeconds(energyRefreshRate);
		}
	}
	
	public override float RequestPower(float powerRequest)
	{
		if (energyBankLevel >= powerRequest)
		{
			energyBankLevel -= powerRequest;

			if (activeControls)
				activeControls.BroadcastMessage("PowerChange", SendMessageOptions.DontRequireReceiver);

			return powerRequest;
		}
		else
		{
			// A short bank is emptied and only what was there is returned: a request of 500 with
			// 120 banked returns 120.
			float ret = energyBankLevel;
			energyBankLevel = 0;
			
			if (activeControls)
				activeControls.BroadcastMessage("PowerChange", SendMessageOptions.DontRequireReceiver);
			
			return ret;
		}
	}
		
	public override void RefreshRates()
	{
		modifiedEnergyRefresh = energyRefresh;
	}
	
	public override float EnergyLevel()
	{
		return energyBankLevel;
	}
	
	public override void ResetHealth()
	{
		energyBankLevel = energyBankCapacity;
		RefreshRates();
	}	
	
	public override void Main() {}
}

using UnityEngine;
using System.Collections;

//This is the engine component. It handles sending forward motion information to the navhandler.
[System.Serializable]
public class component_engine : ship_component 
{
	public NavlineManager navTarget;
	//A multipler calculated from the amount of power received over the requested amount.
	private float efficiency = 1;
	private float throttle = 1;
	public float thrust;
	public float powerUse = 50;
	public float powerDrainRate = 1;
	public float afterburnMultiplier = 1;
	
	//So that this behaves differently on AI castes.
	private bool thrusting;
	//So that afterburners can be limited to a certain amount of time.
	private bool afterburning;
	private float afterburnLevel = 1;

	public new IEnumerator Start()
	{
		yield return null;
		yield return null;
		if(ship)
		{
			navTarget = ship.navline;
			// Fighter hulls start with thrust on; other ships wait for SetStatus.
			if(ship.GetType().ToString() == "FighterInfo") thrusting = true;
		}
		if(navTarget)
			PowerUp();
	}

	//This has to be in lateupdate so that it gets set after the navline's update cycle, and has to be reset each frame.
	public override void LateUpdate()
	{
		// navTarget must be fed every frame after its own update, because it resets the thrust
		// potential each cycle.
		if(navTarget && transform.parent && thrusting == true)
		{
			navTarget.AddThrustPotential(thrust * efficiency * throttle * afterburnLevel);
		}
	}
	
	//Register to navline.
	public override void PowerUp()
	{
		base.PowerUp();
		// PowerDown clears navTarget, so it is taken again from the ship.
		if(ship)
			navTarget = ship.navline;
		if(navTarget)
			navTarget.RegisterNewEngine(this);
		if(powerUse > 0)
		{
			// Stopping first keeps a repeated PowerUp from running two drain loops at once.
			StopCoroutine("DrawPower");
			StartCoroutine("DrawPower");
		}
	}
	
	//Turn off.
	public override void PowerDown()
	{
		base.PowerDown();
		if(navTarget)
			navTarget.UnregisterEngine(this);
		navTarget = null;
		StopCoroutine("DrawPower");
	}
	
	//Draw power from generators.
	public override IEnumerator DrawPower()
	{
		while(true)
		{
			//If we're going anywhere...
			if(thrusting == true)
			{
				//Record how much was commanded at the end of the close...
				float receivedPower = ship.RequestPower(powerUse * throttle * afterburnLevel);
				//And save a ratio between that and what we actually wanted, for use in the voidengine.
				//Nothing wanted (throttle at zero) leaves the last ratio, as zero over zero has none.
				if(powerUse * throttle * afterburnLevel > 0)
					efficiency = receivedPower/(powerUse * throttle * afterburnLevel);
				// Power is drawn powerDrainRate times per second.
				yield return new WaitForSeconds(1/powerDrainRate);
			}
			else
				yield return null;
		}
	}
	
	//Throttles.
	public override void SetThrottle(float level)
	{
		throttle = level;
	}
	
	public override float GetThrottle()
	{
		return throttle;
	}
	
	public override float GetThrust()
	{
		return thrust;
	}
	
	//This is for actually turning a motor ONLY on or off, now change throttle. Instead, you should be calling the voidengine.
	public override void SetStatus(bool onoff)
	{
		thrusting = onoff;
	}
	
	public override void ReverseThrust()
	{
		thrust *= -1;
	}
	
	public override void Afterburn(bool status)
	{
		// A repeated call with the same status changes nothing, so power use keeps its base value.
		if (status == afterburning)
			return;
		afterburning = status;
		if (status){
			afterburnLevel = afterburnMultiplier;
			// Afterburn doubles power use and turning it off halves it again.
			powerUse *= 2;
		}
		if(!status){
			print ("turning off afterburner " + Time.time);
			afterburnLevel = 1;
			powerUse /= 2;
		}
	}
	
	public override bool IsAfterburning()
	{
		return afterburning;
	}
	
	public override void Main(){}
}

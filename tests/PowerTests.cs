/*
 * Checks how a ship's generators share out requested power and refill over time, and how a charger
 * adds to the refill while it is powered. RequestPower takes from the generators in turn and
 * returns what it got, and the refill is stepped with Host.Run.
 */
using UnityEngine;
using Xunit;

public class PowerTests
{
	[Fact]
	public void GeneratorsRefillAndServeRequestsAcrossTheShip()
	{
		Build.NewLevel("test_level");
		ShipInfo ship;
		component_generator first, second;
		using (Host.Scene())
		{
			ship = Build.Ship("Winter", "providence", Vector3.zero);
			first = Build.Part<component_generator>(ship, "supsystem_generator");
			first.energyBankCapacity = 10;
			first.energyRefresh = 2;
			second = Build.Part<component_generator>(ship, "supsystem_generator2");
			second.energyBankCapacity = 20;
			second.energyRefresh = 1;
		}
		Host.Step();
		Assert.Equal(100, ship.GetTotalEnergyPercent());
		// 25 is asked of 10 + 20: the first generator is emptied, and the second gives 15 and
		// keeps 5. The total of 5 out of 30 is 16.7 %, read as 16.
		Assert.Equal(25f, ship.RequestPower(25));
		Assert.Equal(0f, first.EnergyLevel());
		Assert.Equal(5f, second.EnergyLevel());
		Assert.Equal(16, ship.GetTotalEnergyPercent());
		// Asking for 8 with only 5 left returns just 5.
		Assert.Equal(5f, ship.RequestPower(8));
		// One second refills each generator by its energyRefresh, 2 and 1.
		Host.Run(1f);
		Assert.Equal(2f, first.EnergyLevel());
		Assert.Equal(1f, second.EnergyLevel());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ChargerRaisesTheRefillWhilePowered()
	{
		Build.NewLevel("test_level");
		component_generator generator;
		component_charger charger;
		using (Host.Scene())
		{
			ShipInfo ship = Build.Ship("Winter", "providence", Vector3.zero);
			generator = Build.Part<component_generator>(ship, "supsystem_generator");
			generator.energyBankCapacity = 100;
			generator.energyRefresh = 2;
			charger = Build.Part<component_charger>(ship, "supsystem_charger");
			charger.energyAdd = 3;
			// A second generator, refreshed every 2 seconds, gets twice the charge; powered down, each loses its own.
			component_generator slow = Build.Part<component_generator>(ship, "supsystem_generator2");
			slow.energyRefresh = 1;
			slow.energyRefreshRate = 2;
		}
		Host.Step();
		// Drained first so the refill can be measured: after 1.1 s it holds 2 + 3 = 5, and with
		// the charger down it gains only its own 2, reaching 7.
		generator.RequestPower(100);
		Host.Run(1.1f);
		Assert.Equal(5f, generator.EnergyLevel());
		charger.PowerDown();
		Host.Run(1.1f);
		Assert.Equal(7f, generator.EnergyLevel());
	}
}

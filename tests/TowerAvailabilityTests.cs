using Xunit;

public class TowerAvailabilityTests
{
	[Fact]
	public void StartingStatesComeFromResources()
	{
		FreshRun.Start();
		TowerAvailability availability = TowerAvailability.GetSingleton();
		Assert.Equal(34, availability.GetTowerClassStates().Count);
		Assert.Equal(TowerState.Sold, availability.GetTowerState(TowerClass.Weapon_01));
		Assert.Equal(TowerState.Unlocked, availability.GetTowerState(TowerClass.Gen_02));
		Assert.Equal(TowerState.Locked, availability.GetTowerState(TowerClass.Weapon_29));
	}

	[Fact]
	public void SavedChangeIsReadBackByAFreshLoad()
	{
		FreshRun.Start();
		TowerAvailability availability = TowerAvailability.GetSingleton();
		availability.SetTowerState(TowerClass.Weapon_29, TowerState.Sold);
		availability.SaveTowerData();

		availability.LoadTowerData();
		Assert.Equal(TowerState.Sold, availability.GetTowerState(TowerClass.Weapon_29));
		Assert.Equal(TowerState.Locked, availability.GetTowerState(TowerClass.Weapon_28));
	}
}

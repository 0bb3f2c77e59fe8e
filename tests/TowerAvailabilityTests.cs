using System;
using System.IO;
using Xunit;

public class TowerAvailabilityTests : IDisposable
{
	/// <summary>
	/// Points persistentDataPath at an empty folder and reloads, so the states come from Resources.
	/// </summary>
	private static TowerAvailability FreshLoad()
	{
		string folder = Path.Combine(Path.GetTempPath(), "towers-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", folder);
		TowerAvailability availability = TowerAvailability.GetSingleton();
		availability.LoadTowerData();
		return availability;
	}

	/// <summary>
	/// Leaves the shared singleton with the starting states for the tests that follow.
	/// </summary>
	public void Dispose()
	{
		FreshLoad();
	}

	[Fact]
	public void StartingStatesComeFromResources()
	{
		TowerAvailability availability = FreshLoad();
		Assert.Equal(34, availability.GetTowerClassStates().Count);
		Assert.Equal(TowerState.Sold, availability.GetTowerState(TowerClass.Weapon_01));
		Assert.Equal(TowerState.Unlocked, availability.GetTowerState(TowerClass.Gen_02));
		Assert.Equal(TowerState.Locked, availability.GetTowerState(TowerClass.Weapon_29));
	}

	[Fact]
	public void SavedChangeIsReadBackByAFreshLoad()
	{
		TowerAvailability availability = FreshLoad();
		availability.SetTowerState(TowerClass.Weapon_29, TowerState.Sold);
		availability.SaveTowerData();

		availability.LoadTowerData();
		Assert.Equal(TowerState.Sold, availability.GetTowerState(TowerClass.Weapon_29));
		Assert.Equal(TowerState.Locked, availability.GetTowerState(TowerClass.Weapon_28));
		Assert.Equal(34, availability.GetTowerClassStates().Count);
	}

	[Fact]
	public void CampaignUnlocksEveryLockedTower()
	{
		TowerAvailability availability = FreshLoad();
		for (int id = 0; id < LevelMapInfo.GetSingleton().MapCount; id++)
		{
			Assert.True(MapLoader.GetSingleton().LoadMapData(LevelMapInfo.GetSingleton().GetMapForMapId(id)));
			foreach (TowerClassState unlock in MapLoader.GetSingleton().GetTowersUnlocked())
			{
				availability.SetTowerState(unlock.Type, unlock.State);
			}
		}
		Assert.DoesNotContain(availability.GetTowerClassStates(), t => t.State == TowerState.Locked);
	}
}

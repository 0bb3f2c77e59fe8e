using System;
using System.IO;
using Xunit;

public class LevelProgressTests
{
	/// <summary>
	/// Points persistentDataPath at an empty folder and reloads, so the first-run values apply.
	/// </summary>
	private static LevelProgress FreshLoad()
	{
		string folder = Path.Combine(Path.GetTempPath(), "progress-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", folder);
		LevelProgress progress = LevelProgress.GetSingleton();
		progress.LoadProgressData();
		return progress;
	}

	[Fact]
	public void QuickplayOpensOnlyAsCampaignMapsAreWon()
	{
		LevelProgress progress = FreshLoad();
		Assert.Equal(0, progress.NextCampaignMap);
		Assert.False(progress.IsQuickplayAvailable);

		// Winning a tutorial map opens nothing; winning map 3 opens exactly that map.
		progress.SetQuickplayMapIdEnd(2);
		Assert.False(progress.IsQuickplayAvailable);
		progress.SetQuickplayMapIdEnd(3);
		Assert.True(progress.IsQuickplayAvailable);
		Assert.Equal(3, progress.QuickplayMapIdStart);
		Assert.Equal(3, progress.QuickplayMapIdEnd);

		// An earlier map won again does not close the maps already open.
		progress.SetQuickplayMapIdEnd(1);
		Assert.Equal(3, progress.QuickplayMapIdEnd);
	}

	[Fact]
	public void SavedProgressIsReadBackByAFreshLoad()
	{
		LevelProgress progress = FreshLoad();
		progress.SetNextCampaignMapId(5);
		progress.SetQuickplayMapIdEnd(4);
		progress.AddCollectablesForMap(3, 1500);
		progress.AddCollectablesForMap(4, 800);
		progress.ReduceTotalCollectables(1000);
		progress.SaveProgressData();

		// Not saved, so the load drops it.
		progress.AddCollectablesForMap(5, 50);
		progress.LoadProgressData();

		Assert.Equal(5, progress.NextCampaignMap);
		Assert.Equal(4, progress.QuickplayMapIdEnd);
		Assert.Equal(1300u, progress.TotalCollectables);
	}
}

using Xunit;

public class LevelProgressTests
{
	[Fact]
	public void QuickplayOpensOnlyAsCampaignMapsAreWon()
	{
		FreshRun.Start();
		LevelProgress progress = LevelProgress.GetSingleton();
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
		FreshRun.Start();
		LevelProgress progress = LevelProgress.GetSingleton();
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

/*
 * Checks the map loader in three ways: one map's paths, tiles, battery and waves come out with
 * known counts; a map missing the PathTiles key is refused; and every map loads in campaign order
 * with valid waves and paths. The last test also applies each map's tower unlocks to the
 * availability singleton, in map order, and counts the collectables of the first four maps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class MapLoaderTests
{
	[Fact]
	public void LoadsPathsTilesBatteryAndWaves()
	{
		MapLoader loader = MapLoader.GetSingleton();
		Assert.True(loader.LoadMapData("Map08"));

		Assert.True(loader.IsCustomizableTowers);
		Assert.Equal(2, loader.GetEnemyPathCount());
		Assert.Equal(8, loader.GetEnemyPath(1).Count);
		Assert.Equal(32, loader.GetTowerables().Count);
		Assert.Equal(19, loader.GetPathTiles().Count);

		Battery battery = loader.GetBattery(0);
		Assert.Equal(12, battery.StartStrength);
		HexagonMap.HexaCell pathEnd = loader.GetEnemyPath(1)[7];
		HexagonMap.HexaCell attackStart = battery.GetNextAttackPath(1)[0];
		// The attack path begins on the enemy path's own last cell, so that cell appears twice
		// when the two paths are joined.
		Assert.Equal((pathEnd.Latitude, pathEnd.Longitude), (attackStart.Latitude, attackStart.Longitude));

		Assert.Equal(3, loader.GetEnemyWaves().Count);
		Assert.Equal(new List<int> { 0, 1, 2, 3 }, loader.GetEnemyTypes());
		Assert.Equal(9, loader.TotalCollectables);
	}

	[Fact]
	public void MapWithoutRequiredKeyIsRefused()
	{
		string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		string[] lines = File.ReadAllLines(Path.Combine(folder, "Map00.txt"));
		string broken = Path.Combine(folder, "BrokenMap.txt");
		// Only lines starting with the quoted PathTiles key are dropped, so the copy differs from
		// Map00 in that key alone.
		File.WriteAllLines(broken, Array.FindAll(lines, l => !l.StartsWith("\"PathTiles\"")));
		try
		{
			Assert.False(MapLoader.GetSingleton().LoadMapData("BrokenMap"));
		}
		finally
		{
			// The file is deleted even when the assertion fails, so the broken map never stays
			// among the files in Resources.
			File.Delete(broken);
		}
	}

	[Fact]
	public void EveryMapLoadsWithPathsOfNeighbouringCellsAndTheCampaignUnlocksEveryTower()
	{
		FreshRun.Start();
		TowerAvailability availability = TowerAvailability.GetSingleton();
		HexagonMap.HexagonMapBase map = new HexagonMap.HexagonMapBase(100f, Vector3.zero, 2.5f, 10);
		MapLoader loader = MapLoader.GetSingleton();
		int collectablesToMap3 = 0;
		for (int id = 0; id < LevelMapInfo.GetSingleton().MapCount; id++)
		{
			Assert.True(loader.LoadMapData(LevelMapInfo.GetSingleton().GetMapForMapId(id)), "map " + id);
			// Ids 0 to 3 count here, four maps in all.
			collectablesToMap3 += id <= 3 ? loader.TotalCollectables : 0;
			// A group's first Collectables members carry one, so each counted one spawns only if
			// the group never rolls fewer members than that.
			foreach (EnemyWave wave in loader.GetEnemyWaves())
			{
				EnemyWaveGroup group;
				while ((group = wave.GetNextSubItem()) != null)
					Assert.True(group.Collectables <= group.MinCount, "map " + id);
			}
			for (int p = 0; p < loader.GetEnemyPathCount(); p++)
			{
				List<HexagonMap.HexaCell> cells = new List<HexagonMap.HexaCell>(loader.GetEnemyPath(p));
				// The battery's attack path goes on from the path's last cell up to the battery.
				cells.AddRange(loader.GetBattery(0).GetNextAttackPath(p));
				cells.Add(loader.GetBattery(0).Cell);
				for (int i = 1; i < cells.Count; i++)
				{
					Vector3 a, b;
					Assert.True(map.GetPositionByIndex(cells[i - 1].Latitude, cells[i - 1].Longitude, out a));
					Assert.True(map.GetPositionByIndex(cells[i].Latitude, cells[i].Longitude, out b));
					// Each step must stay within 1.5 long ring spacings; the repeated joint cell
					// passes with a distance of zero.
					Assert.True(Vector3.Distance(a, b) <= map.InterRingDistanceLong * 1.5f, "map " + id + " path " + p);
				}
			}
			// Each map's unlock list is applied in campaign order, so the check below sees the
			// combined result of all maps.
			foreach (TowerClassState unlock in loader.GetTowersUnlocked())
				availability.SetTowerState(unlock.Type, unlock.State);
		}
		Assert.DoesNotContain(availability.GetTowerClassStates(), t => t.State == TowerState.Locked);
		// Picking up every drop (50 points each, EnemyControl.CollectAmount) pays for a 1000-point
		// Armory tower by the end of map 3.
		Assert.True(collectablesToMap3 * 50 >= 1000);
	}
}

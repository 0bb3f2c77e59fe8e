/*
 * Checks a ten-ring hexagon map in two ways: every cell's indices give a region whose centre maps
 * back to the same indices and whose orientation turns up onto the outward direction from the
 * origin, and a point far off the map gives no cell.
 */
using UnityEngine;
using Xunit;

public class HexagonMapTests
{
	private static readonly Vector3 Origin = new Vector3(1f, 2f, 3f);

	[Fact]
	public void EachCellPositionMapsBackToItsOwnIndices()
	{
		HexagonMap.HexagonMapBase map = new HexagonMap.HexagonMapBase(100f, Origin, 2.5f, 10);
		for (int ring = 0; ring < 10; ring++)
		{
			// Ring 0 is the single centre cell and ring r has 6r cells, so index count is one past
			// the end and must fail.
			int count = ring == 0 ? 1 : 6 * ring;
			Assert.False(map.GetRegionByIndex(ring, count, out _));
			for (int index = 0; index < count; index++)
			{
				HexagonMap.HexagonRegion region;
				Assert.True(map.GetRegionByIndex(ring, index, out region));
				Vector3 normal = (region.Center - Origin).normalized;
				Assert.True(Vector3.Distance(region.Orientation * Vector3.up, normal) < 1e-3f);

				// A raycast hit lies a little above the tile.
				int latitude, longitude;
				Assert.True(map.GetIndexByPosition(region.Center + normal * 0.5f, out latitude, out longitude));
				Assert.Equal((ring, index), (latitude, longitude));
			}
		}
	}

	[Fact]
	public void PointOffTheMapGivesNoCell()
	{
		HexagonMap.HexagonMapBase map = new HexagonMap.HexagonMapBase(100f, Origin, 2.5f, 10);
		int latitude, longitude;
		Assert.False(map.GetIndexByPosition(Origin + new Vector3(100f, 0f, 0f), out latitude, out longitude));
		Assert.False(map.GetRegionByIndex(latitude, longitude, out _));
	}
}

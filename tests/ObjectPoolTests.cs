using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ObjectPoolTests
{
	[Fact]
	public void SpawnGrowsWhenEmptyAndRecycleKeepsTheObject()
	{
		EngineHost.Reset();
		GameObject prefab = EngineHost.NewPrefab("Prefab");
		new GameObject("Child").transform.parent = prefab.transform;
		List<GameObject> activated = new List<GameObject>();
		ObjectPool pool = new ObjectPool(prefab, 1, true, go => { Assert.True(go.active); activated.Add(go); });

		GameObject first = pool.Spawn();
		GameObject second = pool.Spawn();
		Assert.NotSame(first, second);
		Assert.Equal(new[] { first, second }, activated);
		Assert.True(second.transform.FindChild("Child").gameObject.active);

		// Recycle switches the whole copy off and does not call the activate method.
		pool.Recycle(first);
		Assert.False(first.active);
		Assert.False(first.transform.FindChild("Child").gameObject.active);
		Assert.Equal(2, activated.Count);
		Assert.Same(first, pool.Spawn());
	}
}

using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// Weapon towers aim, fire, hit and upgrade, on a bare globe: the tower, its enemies (held still
/// by pausing them) and its shots are built here; frames run through EngineHost.
/// </summary>
public class WeaponTowerTests
{
	#region helpers
	/// <summary>
	/// GameManager (the selected towers, none), LevelManager and EnemyControl (only their Awake is
	/// needed, so they are switched off before a LevelManager Start would start a whole level) and
	/// an initialized EarthControl with blank tiles and one shell, one bullet and one sonic ring.
	/// </summary>
	private static void BuildGlobe()
	{
		FreshRun.Start();
		Obj("GameManager").AddComponent<GameManager>();
		Obj("LevelManager").AddComponent<LevelManager>().gameObject.active = false;
		Obj("EnemyControl").AddComponent<EnemyControl>().gameObject.active = false;

		EarthControl earth = Obj("Earth").AddComponent<EarthControl>();
		earth.TileDefaultPrefab = Prefab("TileDefault");
		earth.TilePathPrefab = Prefab("TilePath");
		earth.TileTowerablePrefab = Prefab("TileTowerable");
		earth.TargetRegionPrefab = Prefab("TargetRegion");
		earth.TargetRegionPrefab.AddComponent<TargetRegion>();
		Add<MeshRenderer>(earth.TargetRegionPrefab, "RegionMesh");
		earth.TowerBadgePrefab = Prefab("TowerBadge");
		earth.TowerBadgePrefab.AddComponent<BadgeUpgrade>();
		Frames(earth.TowerBadgePrefab.AddComponent<PackedSprite>(), 6);

		GameObject bullet = Prefab("BulletFire");
		bullet.AddComponent<BulletFire>();
		PackedSprite sprite = bullet.AddComponent<PackedSprite>();
		Frames(sprite, 4, 2);
		sprite.animations[0].loopCycles = -1;
		// Id 0: a shell whose blast reaches 3 around where it lands.
		GameObject shell = Prefab("Plasmaball");
		shell.AddComponent<PlasmaballProjectile>().DamageRange = 3f;
		sprite = shell.AddComponent<PackedSprite>();
		Frames(sprite, 4, 2);
		sprite.animations[0].loopCycles = -1;
		Add<AudioSource>(shell, "AudioShoot");
		Add<AudioSource>(shell, "AudioExplode");
		earth.ProjectilePrefabs = new GameObject[] { shell };
		earth.BulletPrefabs = new GameObject[] { bullet };
		GameObject ring = Prefab("SonicRing1");
		ring.AddComponent<SonicRing1>();
		Frames(ring.AddComponent<PackedSprite>(), 4, 2);
		earth.SonicPrefabs = new GameObject[] { ring };
		earth.InitializeNew();
	}

	/// <summary>A tower with those children (with meshes), placed on the map's centre cell.</summary>
	private static T Tower<T>(params string[] meshes) where T : WeaponTowerBase
	{
		GameObject go = Obj(typeof(T).Name);
		Obj("BadgeAnchor", go);
		foreach (string mesh in meshes)
			MeshChild(go, mesh);
		T tower = go.AddComponent<T>();

		HexagonMap.HexaCell cell = new HexagonMap.HexaCell(0, 0);
		HexagonMap.HexagonRegion region;
		EarthControl.GetSingleton().GetHexagonRegionByCell(cell, out region);
		tower.Initialize(region.Center, region.Orientation, cell);
		return tower;
	}

	/// <summary>An active enemy at that position, paused so that it stays there.</summary>
	private static Enemy01 Enemy(Vector3 position)
	{
		GameObject go = Obj("Enemy01");
		Add<AudioSource>(go, "SoundAttack");
		Enemy01 enemy = go.AddComponent<Enemy01>();
		enemy.Initialize(new List<Vector3> { position, position + Vector3.forward }, Vector2.zero, false, 0, false);
		enemy.OnPauseGame();
		EnemyControl.GetSingleton().GetActiveEnemyList().Add(enemy);
		return enemy;
	}

	/// <summary>
	/// Runs at 240 frames a second, where a shot covers a sixth of the gap left each frame, until
	/// the first shot hurts the enemy; returns how far from the enemy that shot then was.
	/// </summary>
	private static float ShotDistanceAtHit<TShot>(Enemy01 enemy) where TShot : Component
	{
		float frameStep = EngineHost.FrameStep;
		TShot shot = null;
		try
		{
			EngineHost.FrameStep = 1f / 240f;
			for (int frame = 0; frame < 2000 && enemy.Health == 10f; ++frame)
			{
				EngineHost.Step();
				Object[] flying = Object.FindObjectsOfType(typeof(TShot));
				if (shot == null && flying.Length > 0)
					shot = (TShot)flying[0];
			}
		}
		finally
		{
			EngineHost.FrameStep = frameStep;
		}
		Assert.True(enemy.Health < 10f);
		return Vector3.Distance(shot.transform.position, enemy.Position);
	}
	#endregion

	[Fact]
	public void LineFireTowerDamagesTheEnemyInReachAndNotTheOneBeyond()
	{
		BuildGlobe();
		WeaponTower05 tower = Tower<WeaponTower05>("TowerMesh");
		Enemy01 far = Enemy(tower.Position + new Vector3(tower.WeaponRange + 1f, 0f, 0f));
		Enemy01 near = Enemy(tower.Position + new Vector3(5f, 0f, 0f));

		EngineHost.Run(1f);

		Assert.True(near.Health < 10f);
		Assert.Equal(10f, far.Health);
	}

	[Fact]
	public void BulletTowerShotReachesAndHurtsItsTargetThenGoesBackToItsPool()
	{
		BuildGlobe();
		WeaponTower06 tower = Tower<WeaponTower06>("TurretBase", "Turret");
		Enemy01 enemy = Enemy(tower.Position + new Vector3(4f, 1f, 0f));

		// The turret turns (yaw, then pitch) before the first shot.
		for (int frame = 0; frame < 150 && enemy.Health == 10f; ++frame)
			EngineHost.Step();
		tower.OnPauseGame();
		EngineHost.Run(1f);

		// One hit of attack 7 on armour 7.
		Assert.Equal(9f, enemy.Health, 3);
		List<GameObject> bullets = new List<GameObject>();
		foreach (GameObject go in EngineHost.AllGameObjects())
			if (go.GetComponent<BulletFire>() != null)
				bullets.Add(go);
		Assert.NotEmpty(bullets);
		Assert.All(bullets, b => Assert.False(b.active));
	}

	[Fact]
	public void TurretTowerFiresAtAnEnemyLevelWithItsTurret()
	{
		BuildGlobe();
		WeaponTower02 tower = Tower<WeaponTower02>("TurretBase", "Turret");
		Transform turret = tower.transform.FindChild("Turret");
		// To the turret's side and level with it: a yaw turn and no pitch.
		Enemy01 enemy = Enemy(turret.position + turret.rotation * new Vector3(4f, 0f, 0f));

		EngineHost.Run(2f);
		Assert.True(enemy.Health < 10f);
	}

	[Fact]
	public void BulletsAndSonicRingsHitOnlyOnReachingTheirTargetAlsoAtAHighFrameRate()
	{
		BuildGlobe();
		WeaponTower06 bulletTower = Tower<WeaponTower06>("TurretBase", "Turret");
		Assert.True(ShotDistanceAtHit<BulletFire>(Enemy(bulletTower.Position + new Vector3(4f, 1f, 0f))) < 0.2f);

		BuildGlobe();
		WeaponTower08 ringTower = Tower<WeaponTower08>("TurretBase", "Turret");
		Assert.True(ShotDistanceAtHit<SonicRing1>(Enemy(ringTower.Position + new Vector3(4f, 1f, 0f))) < 0.2f);
	}

	[Fact]
	public void UpgradesShareOneStateSoARangeUpgradeResetsTheAttack()
	{
		BuildGlobe();
		WeaponTower05 tower = Tower<WeaponTower05>("TowerMesh");
		float maxAttack = TowerProperties.GetSingleton().MaximumAttack;

		tower.UpgradeAttack();
		tower.UpgradeAttack();
		Assert.Equal(TowerUpgrade.Attack_Level2, tower.TowerUpgrade);
		Assert.Equal(6f / maxAttack, tower.WeaponAttackNormalized);

		tower.UpgradeRange();
		Assert.Equal(TowerUpgrade.Range_Level1, tower.TowerUpgrade);
		Assert.Equal(10f, tower.WeaponRange);
		Assert.Equal(4f / maxAttack, tower.WeaponAttackNormalized);
		// Badge frame 4 is the first range level.
		Assert.Equal(new Rect(4, 0, 1, 1), tower.TowerUpgradeBadge.GetComponent<PackedSprite>().UVs);
	}

	[Fact]
	public void LobbingTowerMovesOnWhenItsTargetDiesAndItsShellsGoBackToTheirPool()
	{
		BuildGlobe();
		WeaponTower21 tower = Tower<WeaponTower21>("TurretBase", "Turret", "FirePoint");
		Enemy01 first = Enemy(tower.Position + new Vector3(3f, 0f, 0f));
		Enemy01 second = Enemy(tower.Position + new Vector3(-3f, 0f, 0f));
		EngineHost.Step();

		first.DamageEnemy(100f, FireClass.Laser);
		EngineHost.Run(3f);
		Assert.True(second.Health < 10f);

		tower.OnPauseGame();
		EngineHost.Run(3f);
		List<GameObject> shells = new List<GameObject>();
		foreach (GameObject go in EngineHost.AllGameObjects())
			if (go.GetComponent<PlasmaballProjectile>() != null)
				shells.Add(go);
		Assert.NotEmpty(shells);
		Assert.All(shells, s => Assert.False(s.active));
	}

	[Fact]
	public void PausedGameHoldsTheTowersFire()
	{
		BuildGlobe();
		WeaponTower05 tower = Tower<WeaponTower05>("TowerMesh");
		Enemy01 enemy = Enemy(tower.Position + new Vector3(3f, 0f, 0f));

		LevelManager.GetSingleton().PauseGame();
		EngineHost.Run(1f);
		Assert.Equal(10f, enemy.Health);

		LevelManager.GetSingleton().ResumeGame();
		// The enemy alone is paused again, so that it stays in place.
		enemy.OnPauseGame();
		EngineHost.Run(0.5f);
		Assert.True(enemy.Health < 10f);
	}
}

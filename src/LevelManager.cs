using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the level scene: starts the game controllers, pauses and resumes every registered object,
/// fast-forwards time and counts the enemies killed in this level for the kill achievements.
/// Its Awake must run before any level object registers itself.
/// </summary>
public class LevelManager : MonoBehaviour
{
	#region private variables
	private readonly float FastForwardTimeScale = 3.0f;

	/// <summary>
	/// Kill totals, over all levels, that unlock the kill achievements.
	/// </summary>
	private readonly uint KillsJustWarmingUp = 100;
	private readonly uint KillsOnTheChase = 500;
	private readonly uint KillsDestroyer = 1000;

	private List<IPausable> m_PausableObjects = new List<IPausable>();
	private bool m_IsPaused = false;
	private uint m_KillCount = 0;
	#endregion

	#region singleton methods
	private static LevelManager m_Instance = null;
	public static LevelManager GetSingleton()
	{
		if (m_Instance == null)
		{
			Debug.LogError("LevelManager.GetSingleton() : Cannot get valid instance before initialization is done in Awake() method.");
		}
		return m_Instance;
	}
	#endregion

	#region properties
	public bool IsPaused
	{
		get { return m_IsPaused; }
	}
	#endregion

	#region monobehaviour methods
	void Awake()
	{
		m_Instance = this;
	}

	/// <summary>
	/// Runs after every Awake of the scene, and after a loaded save has restored the public fields.
	/// Towers chosen before the scene loaded start a new level; an empty list means a loaded save,
	/// whose TowerButtonNames were restored.
	/// </summary>
	void Start()
	{
		GameManager gameManager = GameManager.GetSingleton();
		if (gameManager.SelectedTowers.Count > 0)
		{
			gameManager.InitializeGameControllersNew();
			// The names are what a save keeps of the chosen towers; a loaded save needs them.
			gameManager.SetTowerButtonNames();
		}
		else
		{
			// A save keeps the map file, not the map id that the end of the level reports.
			for (int mapId = 0; mapId < LevelMapInfo.GetSingleton().MapCount; mapId++)
			{
				if (LevelMapInfo.GetSingleton().GetMapForMapId(mapId) == gameManager.MapFile)
				{
					gameManager.SetCurrentMapId(mapId);
				}
			}
			gameManager.InitializeGameControllersSaved();
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// An object registered already is not added again. Objects stay registered for the life of
	/// the level scene.
	/// </summary>
	public void RegisterPausableObject(IPausable pausable)
	{
		if (!m_PausableObjects.Contains(pausable))
		{
			m_PausableObjects.Add(pausable);
		}
	}

	/// <summary>
	/// Time keeps running; each registered object stops itself.
	/// </summary>
	public void PauseGame()
	{
		m_IsPaused = true;
		foreach (IPausable pausable in m_PausableObjects)
		{
			pausable.OnPauseGame();
		}
	}

	public void ResumeGame()
	{
		m_IsPaused = false;
		foreach (IPausable pausable in m_PausableObjects)
		{
			pausable.OnResumeGame();
		}
	}

	public void SpeedTimeScale()
	{
		Time.timeScale = FastForwardTimeScale;
	}

	public void ResetTimeScale()
	{
		Time.timeScale = 1.0f;
	}

	public void NotifyIncomingWave()
	{
		Debug.Log("LevelManager.NotifyIncomingWave() A wave is coming.");
	}

	/// <summary>
	/// Called for every enemy that dies in this level.
	/// </summary>
	public void NotifyEnemyKilled()
	{
		m_KillCount++;
	}

	public void NotifyCollectableSpawn()
	{
		Debug.Log("LevelManager.NotifyCollectableSpawn() A collectable was dropped.");
	}

	/// <summary>
	/// Adds this level's kills to the total kept in AchievementData and unlocks the kill
	/// achievements the total has reached. The caller saves AchievementData afterwards.
	/// </summary>
	public void UpdateKillCount()
	{
		AchievementData.GetSingleton().AddKills(m_KillCount);
		m_KillCount = 0;

		uint total = AchievementData.GetSingleton().KillCount;
		if (total >= KillsJustWarmingUp)
		{
			Achievements.GetSingleton().UnlockAchievement(eAchievement.JustWarmingUp);
		}
		if (total >= KillsOnTheChase)
		{
			Achievements.GetSingleton().UnlockAchievement(eAchievement.OnTheChase);
		}
		if (total >= KillsDestroyer)
		{
			Achievements.GetSingleton().UnlockAchievement(eAchievement.Destroyer);
		}
	}
	#endregion
}

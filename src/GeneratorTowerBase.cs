/*
 * Runs a generator tower that pays resources on a timer, loses life when damaged, and moves
 * through four conditions that scale its output. Initialize reads cost, output and upgrade values
 * from the TowerProperties singleton, sets life to 9 with thresholds at 6 and 3, and starts in
 * High. DamageGenerator maps the remaining life to a condition, and CheckConditionSwitch runs a
 * subclass hook only when that condition changes. Die calls Destroy, which sets the flag that ends
 * payouts in Update. The pause callbacks freeze Update, animation and audio, and the tower
 * registers for them in Awake.
 */
using UnityEngine;
using System.Collections;

public abstract class GeneratorTowerBase : TowerBase, IPausable
{
	// ||||||||||||||||||||||||||||| PROTECTED PROPERTIES ||||||||||||||||||||||||||||
	protected Animation m_Animation;
	
	/// <summary>
	/// The amount paid at each payout: m_MaxOutput scaled by the current condition.
	/// </summary>
	protected float m_CurrentOutput;
	protected float m_MaxOutput;
	protected bool  m_IsAttacked;
	protected bool  m_IsDestroyed;
	protected float m_LifeCurrent;
	protected float m_LifeModerate;
	protected float m_LifeWeak;
	
	/// <summary>
	/// The order matters because UpdateCurrentOutput subtracts the condition from Die, so these
	/// must stay High, Moderate, Weak, Die as 0 to 3.
	/// </summary>
	protected enum Condition { High, Moderate, Weak, Die };
	protected Condition m_Condition;
	
	// For delaying the increased/decrease of Electrity
	protected float m_TimeDelay;
	
	/// <summary>
	/// While this is true, Update returns before doing anything, including the base Update.
	/// </summary>
	protected bool m_IsGamePaused;
	
	/// <summary>
	/// A maximum life of 9 gives condition thresholds of 6 and 3 in Initialize.
	/// </summary>
	protected readonly float MaxLife = 9.0f;
	/// <summary>
	/// Seconds between payouts in Update.
	/// </summary>
	protected readonly float OutputDelay = 5.0f;
	
	protected float m_OutputUpgrade1;
	protected float m_OutputUpgrade2;
	
	
	// Virtual properties
	public virtual bool IsAttacked
	{
		get { return m_IsAttacked; }
		set { m_IsAttacked = value; }
	}
	
	public virtual bool IsDestroyed
	{
		get { return m_IsDestroyed; }
	}
	
	public virtual float CurrentLife
	{
		get { return m_LifeCurrent; }
	}
	
	public override float PowerOutputNormalized
	{
		get
		{
			float max = TowerProperties.GetSingleton()
				.MaximumOutput;
			// This is normalized from the upgraded maximum rather than the current output, so
			// damage does not lower the value.
			return m_MaxOutput / max;
		}
	}
	
	
	// ||||||||||||||||||||||||||||| PROTECTED ABSTRACT METHODS ||||||||||||||||||||||||||||
	protected abstract void LoadGeneratorData();
	protected abstract void SetConditionHigh();
	protected abstract void SetConditionModerate();
	protected abstract void SetConditionWeak();
	protected abstract void SetConditionDie();
	
	
	// ||||||||||||||||||||||||||||| INTERFACE 'ITower' METHODS ||||||||||||||||||||||||||||
	public override void Initialize(Vector3 position, Quaternion orientation, HexagonMap.HexaCell cell)
	{
		base.Initialize(position, orientation, cell);
		
		// LoadGeneratorData also runs in Start, so it runs twice when both are called.
		LoadGeneratorData();
		
		TowerProperties properties = TowerProperties.GetSingleton();
		m_Cost = properties.GetCost(m_TowerClass);
		m_RecycleValue = properties.GetRecycleValue(m_TowerClass);
		m_MaxOutput = properties.GetPowerOutput(m_TowerClass);
		m_CurrentOutput = m_MaxOutput;
		m_OutputUpgrade1 = properties.GetPowerOutputUpgrade1(m_TowerClass);
		m_OutputUpgrade2 = properties.GetPowerOutputUpgrade2(m_TowerClass);
		
		m_IsDestroyed = false;
		m_IsAttacked = false;
		
		// Life thresholds
		m_LifeCurrent = MaxLife;
		m_LifeModerate = MaxLife * 2.0f/3.0f;
		m_LifeWeak = MaxLife * 1.0f/3.0f;
		
		m_AudioSource = GetComponent<AudioSource>();
		if (m_AudioSource == null)
		{
			Debug.LogWarning("GeneratorTowerBase.Initialize() "
				+ "Cannot find component 'AudioSource'.");
		}
		else
		{
			StartCoroutine(PlayAudio());
		}
		
		// The hook is called directly because m_Condition already defaults to High (0), so
		// CheckConditionSwitch(High) would do nothing.
		SetConditionHigh();
		m_Condition = Condition.High;
		
		m_TimeDelay = 0.0f;
	}
	
	
	// ||||||||||||||||||||||||||||| PUBLIC VIRTUAL METHODS ||||||||||||||||||||||||||||
	/* Called by an enemy attacking this generator */
	public virtual void DamageGenerator(float damageRate)
	{
		// Example: life 9 and damage 4 gives 5, which is not above 6 but is above 3, so the
		// condition is Moderate. Exactly 6 also counts as Moderate because the tests are strict. A
		// negative rate raises life without any cap.
		m_LifeCurrent -= damageRate;
		
		if (m_LifeCurrent > m_LifeModerate)
			CheckConditionSwitch(Condition.High);
		else if (m_LifeCurrent > m_LifeWeak)
			CheckConditionSwitch(Condition.Moderate);
		else if (m_LifeCurrent > 0.0f)
			CheckConditionSwitch(Condition.Weak);
		else CheckConditionSwitch(Condition.Die);
	}
	
	/* When EarthControl removes this tower */
	public virtual void Destroy()
	{
		// Update stops paying once this is set, and OnResumeGame no longer restarts the audio.
		m_IsDestroyed = true;
		if (m_AudioSource != null)
			StartCoroutine(StopAudio());
	}
	
	public virtual void SetStartLife(float life)
	{
		m_LifeCurrent = life;
		// Zero damage keeps the given life and only re-evaluates the condition for it.
		DamageGenerator(0.0f);
	}
	
	public void OnPauseGame()
	{
		m_IsGamePaused = true;
		
		if (m_Animation != null)
		{
			// Stop animating
			foreach (AnimationState state in m_Animation)
			{
				// Speed is forced to 0 on pause and to 1 on resume, which replaces any other speed
				// a state had.
				state.speed = 0.0f;
			}
		}
		
		if (m_AudioSource != null)
		{
			// Stop playing audio source
			m_AudioSource.Pause();
		}
	}
	
	public void OnResumeGame()
	{
		m_IsGamePaused = false;
		
		if (m_Animation != null)
		{
			// Resume animating
			foreach (AnimationState state in m_Animation)
			{
				state.speed = 1.0f;
			}
		}
		
		// A destroyed generator stays silent after resume.
		if (m_AudioSource != null && !m_IsDestroyed)
		{
			// Resume playing audio source
			m_AudioSource.Play();
		}
	}
	
	public void RegisterObject()
	{
		LevelManager.GetSingleton()
			.RegisterPausableObject(this);
	}
	
	/// <summary>
	/// Cycles Null or Level2 to Level1, and Level1 to Level2. The next payout pays the new output
	/// in the current condition.
	/// </summary>
	public override void UpgradeOutput()
	{
		// Example: Null goes to Level1, Level1 to Level2, and Level2 back to Level1.
		if (m_TowerUpgrade == TowerUpgrade.Output_Level1)
		{
			m_TowerUpgrade = TowerUpgrade.Output_Level2;
			m_MaxOutput = m_OutputUpgrade2;
		}
		else
		{
			// default or already upgraded twice, always go back to first level
			m_TowerUpgrade = TowerUpgrade.Output_Level1;
			m_MaxOutput = m_OutputUpgrade1;
		}
		UpdateCurrentOutput();
		
		// Update signal
		DisplayTowerBadge(m_TowerUpgrade);
	}
	
	public override void RestoreUpgrade(TowerUpgrade upgrade)
	{
		switch (upgrade)
		{
		case TowerUpgrade.Output_Level1:
			m_MaxOutput = m_OutputUpgrade1;
			break;
		case TowerUpgrade.Output_Level2:
			m_MaxOutput = m_OutputUpgrade2;
			break;
		default:
			// Any other upgrade is logged and ignored, and the current upgrade and output stay
			// unchanged.
			Debug.LogWarning("GeneratorTowerBase.RestoreUpgrade() "
				+ "Does not support upgrade to: "
				+ upgrade.ToString());
			return;
		}
		
		m_TowerUpgrade = upgrade;
		UpdateCurrentOutput();
		
		DisplayTowerBadge(upgrade);
	}
	
	/// <summary>
	/// Output for a new m_MaxOutput in the current condition (full, 2/3, 1/3, none), without
	/// running the condition's effects again.
	/// </summary>
	private void UpdateCurrentOutput()
	{
		// Example: Moderate is 1, so Die minus Moderate is 2, and a maximum of 9 gives 9 × 2 / 3 =
		// 6. Die gives 0.
		m_CurrentOutput = m_MaxOutput * (Condition.Die - m_Condition) / 3.0f;
	}
	
	// ||||||||||||||||||||||||||||| UNITY MONOBEHAVIOR METHODS ||||||||||||||||||||||||||||
	protected virtual void Awake()
	{
		base.Awake();
		
		// Registration happens in Awake, before Initialize, so pause callbacks can arrive at any
		// point afterwards.
		RegisterObject();
	}
	
	protected virtual void Start()
	{
		base.Start();
		
		LoadGeneratorData();
	}
	
	protected virtual void Update()
	{
		if (m_IsGamePaused)
			return;
		
		base.Update();
		
		if (IsDestroyed)
			return;
		
		// Produce wattage
		if (m_TimeDelay >= 0.0f)
			m_TimeDelay -= Time.deltaTime;
		else
		{
			// The cast truncates. For example, 2/3 of 10 is 6.67, which pays 6.
			uint amount = (uint)m_CurrentOutput;
			ResourceControl.GetSingleton().IncreaseResources(amount);
			
			m_TimeDelay = OutputDelay;
		}
	}
	
	// ||||||||||||||||||||||||||||| PROTECTED VIRTUAL METHODS ||||||||||||||||||||||||||||
	protected virtual void CheckConditionSwitch(Condition condition)
	{
		// Hooks run only on a change, not on every hit within the same band.
		if (m_Condition != condition)
		{
			SwitchCondition(condition);
			// m_Condition is assigned after SwitchCondition, so the hooks still see the old
			// condition while they run.
			m_Condition = condition;
		}
	}
	
	protected virtual void SwitchCondition(Condition condition)
	{
		switch (condition)
		{
		case Condition.High:
		{
			m_CurrentOutput = m_MaxOutput;
			SetConditionHigh();
		}
			break;
		case Condition.Moderate:
		{
			m_CurrentOutput = m_MaxOutput * 2.0f/3.0f;
			SetConditionModerate();
		}
			break;
		case Condition.Weak:
		{
			m_CurrentOutput = m_MaxOutput * 1.0f/3.0f;
			SetConditionWeak();
		}
			break;
		case Condition.Die:
		{
			m_CurrentOutput = 0.0f;
			
			// Destroy runs before the die hook, so the destroyed flag is already set when
			// SetConditionDie runs.
			Destroy();
			
			SetConditionDie();
		}
			break;
		}
	}
	
	protected virtual IEnumerator PlayAudio()
	{
		// Play and Stop are delayed until after the next fixed update.
		yield return new WaitForFixedUpdate();
		
		m_AudioSource.Play();
	}
	
	protected virtual IEnumerator StopAudio()
	{
		yield return new WaitForFixedUpdate();
		
		m_AudioSource.Stop();
	}
}

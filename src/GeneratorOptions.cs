/*
 * Option panel for a generator tower with a single upgrade track, power output. SetSelectedTower
 * shows cost, recycle value and output level, then SetUpgrades sets the button from the tower's
 * upgrade level and destroyed flag. Pressing an enabled button runs UpgradePowerOutput.
 * OnResourcesIncreased repeats the affordability check, so the button can become enabled.
 */
using UnityEngine;

public class GeneratorOptions : TowerOptionBase 
{
	UIProgressBar m_LevelOutput;
	TowerUpgradeBtn m_UpgradeOutput;
	
	public override Vector3 UpgradeBtnTopLeft
	{
		get { return m_UpgradeOutput.TopLeft; }
	}
	
	public override Vector3 UpgradeBtnBottomRight
	{
		get { return m_UpgradeOutput.BottomRight; }
	}
	
	protected override void Awake()
	{
		base.Awake ();
		
		GameObject obj = transform.FindChild( "LevelOutput" ).gameObject;
		if( obj != null )
		{
			m_LevelOutput = obj.GetComponent<UIProgressBar>();	
		}
		
		obj = transform.FindChild( "BtnUpgradeOutput" ).gameObject;
		m_UpgradeOutput = obj.GetComponent<TowerUpgradeBtn>();
	}
	
	protected override void Start()
	{
		// The button starts at level 1 with zero cost and no callback until a tower is selected.
		m_UpgradeOutput.SetLevel1( 0, null );		
	}
	
	private void SetUpgrades( GeneratorTowerBase generator )
	{
		// A destroyed tower only gets disabled states showing zero cost.
		if( generator.IsDestroyed )
		{
			switch( generator.TowerUpgrade )
			{
				case TowerUpgrade.Null:			m_UpgradeOutput.DisableLevel1( 0 );	break;
				case TowerUpgrade.Output_Level1:	m_UpgradeOutput.DisableLevel2( 0 );	break;
				case TowerUpgrade.Output_Level2:	m_UpgradeOutput.DisableLevel2( 0 );	break;
			}			
		}
		else
		{
			switch( generator.TowerUpgrade )
			{
				case TowerUpgrade.Null:			EnableOutputUpgrade1( generator.TowerClass );		break;
				case TowerUpgrade.Output_Level1:	EnableOutputUpgrade2( generator.TowerClass );		break;
				// Level 2 is the last step, so the button stays disabled.
				case TowerUpgrade.Output_Level2:	m_UpgradeOutput.DisableLevel2( 0 );									break;
			}
		}
	}
	
	private void EnableOutputUpgrade1( TowerClass towerClass )
	{
		// This shared field is what UpgradePowerOutput later spends, so it must come from the
		// latest SetUpgrades call.
		m_UpgradeCost = TowerProperties.GetSingleton().GetUpgradeCost1( towerClass );
		if( ResourceControl.GetSingleton().HasEnoughResources( m_UpgradeCost ) )
		{
			m_UpgradeOutput.SetLevel1( m_UpgradeCost, UpgradePowerOutput );
		}
		else
		{
			m_UpgradeOutput.DisableLevel1( m_UpgradeCost );
		}
	}
	
	private void EnableOutputUpgrade2( TowerClass towerClass )
	{
		m_UpgradeCost = TowerProperties.GetSingleton().GetUpgradeCost2( towerClass );
		if( ResourceControl.GetSingleton().HasEnoughResources( m_UpgradeCost ) )
		{
			m_UpgradeOutput.SetLevel2( m_UpgradeCost, UpgradePowerOutput );
		}
		else
		{
			m_UpgradeOutput.DisableLevel2( m_UpgradeCost );
		}
	}
	
	private void UpgradePowerOutput()
	{
		// Upgrade, charge, then re-evaluate. SetUpgrades reads the new level, so after level 1 the
		// button moves to level 2 and m_UpgradeCost becomes cost 2.
		m_SelectedTower.UpgradeOutput();
		ResourceControl.GetSingleton().ReduceResources( m_UpgradeCost );
		SetUpgrades( (GeneratorTowerBase)m_SelectedTower );
		m_LevelOutput.Value = m_SelectedTower.PowerOutputNormalized;
	}
	
	public override void SetSelectedTower( ITower tower )
	{
		m_SelectedTower = tower;
		SetCostRecycle( tower.Cost, tower.RecycleValue );
		m_LevelOutput.Value = tower.PowerOutputNormalized;
		// The cast throws InvalidCastException for a tower that is not a GeneratorTowerBase.
		SetUpgrades( (GeneratorTowerBase)tower );
	}
	
	public override void OnResourcesIncreased()
	{
		if( m_SelectedTower != null )
		{
			SetUpgrades( (GeneratorTowerBase)m_SelectedTower );
		}
	}
}

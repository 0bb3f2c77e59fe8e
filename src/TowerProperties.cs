using UnityEngine;
using System.Collections;

public class TowerProperties
{
	/// <summary>
	/// Keyed by TowerClass; each value is either a GeneratorProperties or a WeaponProperties, and
	/// the typed getters tell them apart with an "as" cast.
	/// </summary>
	Hashtable m_TowerProperties;
	/// <summary>
	/// These caps are the divisors for the normalized getters and the limits the Set helpers warn
	/// about; a value above the cap only logs a warning and is still stored.
	/// </summary>
	readonly float MaxAttack = 34.0f; 	// define the maximum attack strength
	readonly float MaxRange = 19.0f; 	// define the maximum attack range
	readonly float MaxRate = 9.0f; 		// define the maximum rate of attack
	readonly float MaxOutput = 15.0f; 	// define the maximum power output
	
	// constructor
	private TowerProperties()
	{
		// The whole table is built once here, so every lookup after GetSingleton sees the same
		// data.
		InitializeProperties();
	}
	
	
	/// <summary>
	/// Shared by every tower type; each field is set in the constructor and stays read-only
	/// afterwards.
	/// </summary>
	private class BaseProperties
	{
		protected uint m_Cost;
		protected uint m_RecycleValue;
		protected uint m_MarketPrice;
		protected uint m_UpgradeCost1;
		protected uint m_UpgradeCost2;
		protected float m_RechargeTime;
		protected string m_Description;
		
		public BaseProperties(uint cost, uint recycle, uint price, uint upgradeCost1, uint upgradeCost2, 
			float rechargeTime, string description) 
		{
			m_Cost = cost;
			m_RecycleValue = recycle;
			m_MarketPrice = price;
			m_UpgradeCost1 = upgradeCost1;
			m_UpgradeCost2 = upgradeCost2;
			m_RechargeTime = rechargeTime;
			m_Description = description;
		}
		
		public uint Cost
		{
			get { return m_Cost;}
		}
		
		public uint RecycleValue
		{
			get { return m_RecycleValue;}
		}
		
		public uint MarketPrice
		{
			get { return m_MarketPrice;}
		}
		
		public uint UpgradeCost1
		{
			get { return m_UpgradeCost1;}
		}
		
		public uint UpgradeCost2
		{
			get { return m_UpgradeCost2;}
		}
		
		public float RechargeTime
		{
			get { return m_RechargeTime;}
		}
		
		public string Description
		{
			get { return m_Description;}
		}
	}
	
	/// <summary>
	/// Holds a weapon's base stats plus separate attack and range values for each upgrade level;
	/// rate of fire has no upgrade values.
	/// </summary>
	private class WeaponProperties : BaseProperties
	{
		private float m_Attack;
		private float m_Range;
		private float m_Rate;
		private FireClass m_FireClass;
		private float m_AttackUpgrade1;
		private float m_AttackUpgrade2;
		private float m_RangeUpgrade1;
		private float m_RangeUpgrade2;
		
		public WeaponProperties(uint cost, uint recycle, uint price, uint upgradeCost1, uint upgradeCost2,
			float attack, float attackUpgrade1, float attackUpgrade2, 
			float range, float rangeUpgrade1, float rangeUpgrade2,
			float rate, FireClass fireType, float rechargeTime, string description)
			: base(cost, recycle, price, upgradeCost1, upgradeCost2, rechargeTime, description)
		{
			m_Attack = attack;
			m_AttackUpgrade1 = attackUpgrade1;
			m_AttackUpgrade2 = attackUpgrade2;
			m_Range = range;
			m_RangeUpgrade1 = rangeUpgrade1;
			m_RangeUpgrade2 = rangeUpgrade2;
			m_Rate = rate;
			m_FireClass = fireType;
		}
		
		public float Attack { get { return m_Attack;} }
		public float Range { get { return m_Range;} }
		public float RateOfFire { get { return m_Rate;} }
		public FireClass FireType { get { return m_FireClass;} }
		public float AttackUpgrade1 { get { return m_AttackUpgrade1;} }
		public float AttackUpgrade2 { get { return m_AttackUpgrade2;} }
		public float RangeUpgrade1 { get { return m_RangeUpgrade1;} }
		public float RangeUpgrade2 { get { return m_RangeUpgrade2;} }
	}
	
	/// <summary>
	/// Holds a generator's base output plus its output after each upgrade.
	/// </summary>
	private class GeneratorProperties : BaseProperties
	{
		private float m_Output;
		private float m_OutputUpgrade1;
		private float m_OutputUpgrade2;
		
		public GeneratorProperties(uint cost, uint recycle, uint price, uint upgradeCost1, uint upgradeCost2,
			float output, float outputUpgrade1, float outputUpgrade2, 
			float rechargeTime, string description)
			: base(cost, recycle, price, upgradeCost1, upgradeCost2, rechargeTime, description)
		{
			m_Output = output;
			m_OutputUpgrade1 = outputUpgrade1;
			m_OutputUpgrade2 = outputUpgrade2;
			
		}
		
		public float Output { get { return m_Output;} }		
		public float OutputUpgrade1 { get { return m_OutputUpgrade1;} }
		public float OutputUpgrade2 { get { return m_OutputUpgrade2;} }
	}
	
	// singleton access
	private static TowerProperties m_Instance = null;
	
	/// <summary>
	/// The instance is created lazily on first call, with no locking, so the first call should come
	/// from one thread.
	/// </summary>
	public static TowerProperties GetSingleton()
	{
		if(m_Instance == null)
		{
			m_Instance = new TowerProperties();	
		}
		
		return m_Instance;
	}
	
	// public accessors for maximum values to use for the UI
	public float MaximumAttack { get { return MaxAttack; } }
	public float MaximumRange { get { return MaxRange; } }
	public float MaximumRate { get { return MaxRate; } }
	public float MaximumOutput { get { return MaxOutput; } }
	
	// Initialization
	
	private void InitializeProperties()
	{
		m_TowerProperties = new Hashtable();
		
		// generator type 1
		string desc = "Thermal power generators yield the least amount of power. " +
			"They are cheap to install.";
		// The argument order is cost, recycle, price, upgrade cost 1 and 2, output, output after
		// upgrade 1 and 2, recharge time. Gen_01 runs from 3 to 5 output, well under MaxOutput 15.
		SetGeneratorProperties(TowerClass.Gen_01, 20, 0, 0, 30, 35, 3.0f, 4.0f, 5.0f, 3.0f, desc);
		
		// generator type 2
		desc = "Plasma Wind power generators have a relatively high power output.";
		SetGeneratorProperties(TowerClass.Gen_02, 35, 0, 1000, 45, 50, 6.0f, 7.0f, 8.0f, 4.0f, desc);
		
		// generator type 3
		desc = "Solar power generator is bit expensive, but their power output is worth the cost.";
		SetGeneratorProperties(TowerClass.Gen_03, 50, 0, 1700, 60, 65, 9.0f, 10.0f, 11.0f, 5.0f, desc);
		
		// generator type 4
		desc = "Fusion power generators yield the most amount of power. They are better suited to drive " +
			"resource intensive weapons.";
		// Gen_04 reaches 14 at upgrade 2, just under MaxOutput 15, so raising it past 15 would
		// trigger the warning.
		SetGeneratorProperties(TowerClass.Gen_04, 70, 0, 2750, 80, 85, 12.0f, 13.0f, 14.0f, 6.0f, desc);
		
		// weapons		
		desc = "Very cheap to install. Has a decent rate of fire. " +
			"Effective against fast moving aliens with weak armor.";
		// The argument order is cost, recycle, price, upgrade costs, attack x3, range x3, rate,
		// fire class, recharge time.
		SetWeaponProperties(TowerClass.Weapon_01, 20, 3, 0, 30, 35, 3.0f, 4.0f, 5.0f, 6.0f, 7.0f, 8.0f, 4.0f, FireClass.Laser, 3.0f, desc);	
		
		desc = "Relatively cheap and has a good rate of fire. " +
			"Effective against fast moving aliens with weak armor.";
		SetWeaponProperties(TowerClass.Weapon_02, 25, 3, 0, 30, 35, 3.0f, 4.0f, 5.0f, 6.0f, 7.0f, 8.0f, 3.0f, FireClass.Electric, 3.0f, desc);	
		
		desc = "Average rate of fire. Effective against fast moving aliens.";
		SetWeaponProperties(TowerClass.Weapon_03, 30, 3, 0, 30, 35, 4.0f, 5.0f, 6.0f, 6.0f, 7.0f, 8.0f, 3.0f, FireClass.Electric, 3.0f, desc);	
		
		desc = "Cheap and has a decent rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_04, 25, 3, 0, 30, 35, 3.0f, 4.0f, 5.0f, 6.0f, 7.0f, 8.0f, 4.0f, FireClass.Plasma, 3.0f, desc);	
		
		desc = "Better range than cheaper models but not as good with their rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_05, 35, 3, 0, 30, 35, 4.0f, 5.0f, 6.0f, 9.0f, 10.0f, 11.0f, 2.0f, FireClass.Electric, 3.0f, desc);	
		
		desc = "Decent range and attack capabilities but slow rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_06, 50, 6, 1000, 60, 65, 7.0f, 8.0f, 9.0f, 9.0f, 10.0f, 11.0f, 1.0f, FireClass.Flame, 4.0f, desc);
		
		desc = "Good attack range.";
		SetWeaponProperties(TowerClass.Weapon_07, 40, 6, 1000, 60, 65, 6.0f, 7.0f, 8.0f, 9.0f, 10.0f, 11.0f, 2.0f, FireClass.Electric, 4.0f, desc);
		
		desc = "Good rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_08, 40, 6, 1000, 60, 65, 4.0f, 5.0f, 6.0f, 9.0f, 10.0f, 11.0f, 3.0f, FireClass.Sonic, 4.0f, desc);
		
		desc = "Good attack range and rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_09, 50, 6, 1750, 60, 65, 4.0f, 5.0f, 6.0f, 9.0f, 10.0f, 11.0f, 3.0f, FireClass.Electric, 4.0f, desc);	
		
		desc = "Good attack range and rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_10, 50, 6, 1000, 60, 65, 6.0f, 7.0f, 8.0f, 9.0f, 10.0f, 11.0f, 3.0f, FireClass.Laser, 4.0f, desc);
		
		desc = "Double barrel laser. Has a very good rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_11, 60, 10, 1750, 65, 70, 6.0f, 7.0f, 8.0f, 7.0f, 8.0f, 9.0f, 4.5f, FireClass.Laser, 4.5f, desc);
		
		desc = "Decent attack strength. Average range, but slow rate of fire";
		SetWeaponProperties(TowerClass.Weapon_12, 55, 10, 1750, 60, 65, 8.0f, 9.0f, 10.0f, 7.0f, 8.0f, 9.0f, 2.0f, FireClass.Flame, 4.5f, desc);
		
		desc = "Above average range and rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_13, 55, 10, 1750, 60, 65, 6.0f, 7.0f, 8.0f, 7.0f, 8.0f, 9.0f, 3.2f, FireClass.Laser, 4.5f, desc);
		
		desc = "Average attack strength and range. Below average rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_14, 60, 10, 1750, 65, 70, 8.0f, 9.0f, 10.0f, 7.0f, 8.0f, 9.0f, 3.0f, FireClass.Flame, 4.5f, desc);
		
		desc = "Unique weapon that slows down the enemy. When upgraded, the duration of the " +
			"deceleration increases. No enemy is immune to this weapon.";
		// Its rate of 0.5 is the lowest in the table, so this bar shows near empty: 0.5 / 9 is
		// about 0.06.
		SetWeaponProperties(TowerClass.Weapon_15, 65, 10, 2000, 70, 75, 6.0f, 7.0f, 8.0f, 7.0f, 8.0f, 9.0f, 0.5f, FireClass.Immobilize, 4.5f, desc);
		
		desc = "Average range and above average rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_16, 65, 15, 2750, 70, 75, 8.0f, 9.0f, 10.0f, 7.0f, 8.0f, 9.0f, 3.0f, FireClass.Plasma, 5.0f, desc);
		
		desc = "Above average attack and rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_17, 65, 15, 2750, 70, 75, 9.0f, 10.0f, 11.0f, 7.0f, 8.0f, 9.0f, 3.0f, FireClass.Laser, 5.0f, desc);
		
		desc = "Average range and rate of fire";
		SetWeaponProperties(TowerClass.Weapon_18, 65, 15, 2750, 70, 75, 6.0f, 7.0f, 8.0f, 7.0f, 8.0f, 9.0f, 3.0f, FireClass.Sonic, 5.0f, desc);
		
		desc = "Decent attack strength and above average rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_19, 80, 15, 3500, 75, 80, 6.0f, 7.0f, 8.0f, 9.0f, 10.0f, 11.0f, 3.0f, FireClass.Electric, 5.5f, desc);
		
		desc = "Good attack strength but low rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_20, 65, 15, 2750, 70, 75, 10.0f, 11.0f, 12.0f, 7.0f, 8.0f, 9.0f, 2.0f, FireClass.Plasma, 5.0f, desc);
		
		desc = "Very strong attack strength and range. Effective against slow targets with extreme armor.";
		// Weapon_21 and Weapon_29 reach attack 33 and range 16 at upgrade 2, the highest in the
		// table and just under MaxAttack 34 and MaxRange 19.
		SetWeaponProperties(TowerClass.Weapon_21, 120, 15, 4750, 140, 160, 25.0f, 29.0f, 33.0f, 14.0f, 15.0f, 16.0f, 2.0f, 
			FireClass.Plasma, 5.5f, desc);
		
		desc = "Good attack strength and range.";
		SetWeaponProperties(TowerClass.Weapon_22, 75, 15, 3500, 80, 85, 10.0f, 11.0f, 12.0f, 8.0f, 9.0f, 10.0f, 2.5f, FireClass.Laser, 5.5f, desc);
		
		desc = "Good attack strength and range. Above average rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_23, 80, 15, 3500, 85, 90, 10.0f, 11.0f, 12.0f, 8.0f, 9.0f, 10.0f, 3.5f, FireClass.Laser, 5.5f, desc);
		
		desc = "Good attack strength and range";
		SetWeaponProperties(TowerClass.Weapon_24, 80, 15, 3500, 85, 90, 10.0f, 11.0f, 12.0f, 8.0f, 9.0f, 10.0f, 3.0f, FireClass.Plasma, 5.5f, desc);
		
		desc = "Better attack strength than previous weapons and average range.";
		SetWeaponProperties(TowerClass.Weapon_25, 80, 15, 3500, 85, 90, 11.0f, 12.0f, 13.0f, 7.0f, 8.0f, 9.0f, 3.0f, FireClass.Plasma, 5.5f, desc);
		
		desc = "Better than average attack strength and rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_26, 85, 15, 4750, 95, 105, 12.0f, 13.0f, 14.0f, 7.0f, 8.0f, 9.0f, 3.0f, FireClass.Sonic, 5.5f, desc);
		
		desc = "Better than average attack strength and rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_27, 85, 15, 4750, 95, 105, 12.0f, 13.0f, 14.0f, 7.0f, 8.0f, 9.0f, 3.0f, FireClass.Plasma, 6.0f, desc);
		
		desc = "Multibarrel laser. The best rate of fire among all the guns.";
		// Its rate of 6.5 is the highest in the table; MaxRate 9 leaves room above it.
		SetWeaponProperties(TowerClass.Weapon_28, 90, 15, 4750, 100, 110, 12.0f, 13.0f, 14.0f, 7.0f, 8.0f, 9.0f, 6.5f, FireClass.Laser, 6.0f, desc);
		
		desc = "Best attack strength and range. Effective against slow moving targets with heavy armor.";
		SetWeaponProperties(TowerClass.Weapon_29, 130, 15, 5500, 140, 160, 25.0f, 29.0f, 33.0f, 14.0f, 15.0f, 16.0f, 2.0f, 
			FireClass.Flame, 6.0f, desc);
		
		desc = "Better than average attack strength, range and rate of fire.";
		SetWeaponProperties(TowerClass.Weapon_30, 100, 15, 4750, 110, 110, 12.0f, 13.0f, 14.0f, 9.0f, 10.0f, 11.0f, 3.0f, FireClass.Plasma, 6.0f, desc);
	}
	
	// Helper functions for initialization
	private void SetGeneratorProperties(TowerClass type, 
		uint cost, uint recycle, uint price, uint upgradeCost1, uint upgradeCost2, float output, 
		float outputUpgrade1, float outputUpgrade2, float rechargeTime, string description)
	{
		// Only the upgrade-2 value is checked, since the table gives each tower its largest output
		// at upgrade 2.
		if(outputUpgrade2 > MaxOutput)
		{
			Debug.LogWarning("TowerProperties.SetGeneratorProperties() output value cannot exceed the maximum for tower: "
				+ type);
		}

		// Assigning by index replaces any earlier entry for the same type rather than throwing on
		// a duplicate.
		m_TowerProperties[type] = new GeneratorProperties(cost, recycle, price, upgradeCost1, upgradeCost2,
			output, outputUpgrade1, outputUpgrade2, rechargeTime, description);
	}
	
	private void SetWeaponProperties(TowerClass type, 
		uint cost, uint recycle, uint price, uint upgradeCost1, uint upgradeCost2, 
		float attack, float attackUpgrade1, float attackUpgrade2,
		float range, float rangeUpgrade1, float rangeUpgrade2,
		float rate, FireClass fireType, float rechargeTime, string description)
	{
		// Attack and range are checked at upgrade 2, their largest values, but rate is checked on
		// its one value because it has no upgrades.
		if(attackUpgrade2 > MaxAttack)
		{
			Debug.LogWarning("TowerProperties.SetWeaponProperties() attack value cannot exceed the " +
				"maximum for tower: " + type);
		}
		if(rangeUpgrade2 > MaxRange)
		{
			Debug.LogWarning("TowerProperties.SetWeaponProperties() range value cannot exceed the " +
				"maximum for tower: " + type);
		}
		if(rate > MaxRate)
		{
			Debug.LogWarning("TowerProperties.SetWeaponProperties() rate value cannot exceed the maximum " +
				"for tower: " + type);
		}
		
		m_TowerProperties[type] = 
			new WeaponProperties(cost, recycle, price, upgradeCost1, upgradeCost2,
			attack, attackUpgrade1, attackUpgrade2, range, rangeUpgrade1, rangeUpgrade2, 
			rate, fireType, rechargeTime, description);
	}
	
	// Base Properties public accessors
	
	/// <summary>
	/// Returns the cost of the tower. The cost must be deducted
	/// from player's energy when it is initially build.
	/// </summary>
	public uint GetCost(TowerClass type)
	{
		uint cost = 0;
		// The Hashtable indexer returns null for a missing key, so unknown types fall through to
		// the zero default instead of throwing.
		BaseProperties towerProperty = m_TowerProperties[type] as BaseProperties;
		if(towerProperty != null)
		{
			cost = towerProperty.Cost;
		}
		
		return cost;
	}
	
	/// <summary>
	/// Returns the recycle value of the tower. The recycle value must be awarded
	/// to the player when the tower is recycled.
	/// </summary>
	public uint GetRecycleValue(TowerClass type)
	{
		uint recycle = 0;
		BaseProperties towerProperty = m_TowerProperties[type] as BaseProperties;
		if(towerProperty != null)
		{
			recycle = towerProperty.RecycleValue;
		}
		
		return recycle;
	}
	
	/// <summary>
	/// Returns the market price of the tower.
	/// </summary>
	public uint GetMarketPrice(TowerClass type)
	{
		uint price = 0;
		BaseProperties towerProperty = m_TowerProperties[type] as BaseProperties;
		if(towerProperty != null)
		{
			price = towerProperty.MarketPrice;
		}
		
		return price;
	}
	
	/// <summary>
	/// Returns the cost for upgrading the tower to 'Upgrade1'. The cost must be
	/// deducted from player's energy when the tower is upgraded.
	/// </summary>
	public uint GetUpgradeCost1(TowerClass type)
	{
		uint upgrade = 0;
		BaseProperties towerProperty = m_TowerProperties[type] as BaseProperties;
		if(towerProperty != null)
		{
			upgrade = towerProperty.UpgradeCost1;
		}
		
		return upgrade;
	}
	
	/// <summary>
	/// Returns the cost for upgrading the tower to 'Upgrade2'. The cost must be
	/// deducted from player's energy when the tower is upgraded.
	/// </summary>
	public uint GetUpgradeCost2(TowerClass type)
	{
		uint upgrade = 0;
		BaseProperties towerProperty = m_TowerProperties[type] as BaseProperties;
		if(towerProperty != null)
		{
			upgrade = towerProperty.UpgradeCost2;
		}
		
		return upgrade;
	}
	
	/// <summary>
	/// Returns the amount of time it takes to recharge back into
	/// normal condition after the tower is attacked.
	/// </summary>
	public float GetRechargeDuration(TowerClass type)
	{
		float rechargeTime = 0.0f;
		BaseProperties towerProperty = m_TowerProperties[type] as BaseProperties;
		if(towerProperty != null)
		{
			rechargeTime = towerProperty.RechargeTime;
		}
		
		return rechargeTime;
	}
	
	/// <summary>
	/// Returns the description of the tower as string
	/// </summary>
	public string GetDescription(TowerClass type)
	{
		string description = string.Empty;
		BaseProperties towerProperty = m_TowerProperties[type] as BaseProperties;
		if(towerProperty != null)
		{
			description = towerProperty.Description;
		}
		
		return description;
	}
	
	// Generator Properties public accessors
	
	/// <summary>
	/// Returns the power output of the specified generator type. If the specified
	/// tower is not a generator, zero is returned.
	/// </summary>
	public float GetPowerOutput(TowerClass type)
	{
		float output = 0.0f;
		// A weapon type casts to null here, which is why non-generators get 0.
		GeneratorProperties genProperty = m_TowerProperties[type] as GeneratorProperties;
		if(genProperty != null)
		{
			output = genProperty.Output;
		}
		
		return output;
	}
	
	/// <summary>
	/// Returns the power output of the specified generator after upgrade 1. If the specified
	/// tower is not a generator, zero is returned.
	/// </summary>
	public float GetPowerOutputUpgrade1(TowerClass type)
	{
		float output = 0.0f;
		GeneratorProperties genProperty = m_TowerProperties[type] as GeneratorProperties;
		if(genProperty != null)
		{
			output = genProperty.OutputUpgrade1;
		}
		
		return output;
	}
	
	/// <summary>
	/// Returns the power output of the specified generator after upgrade 2. If the specified
	/// tower is not a generator, zero is returned.
	/// </summary>
	public float GetPowerOutputUpgrade2(TowerClass type)
	{
		float output = 0.0f;
		GeneratorProperties genProperty = m_TowerProperties[type] as GeneratorProperties;
		if(genProperty != null)
		{
			output = genProperty.OutputUpgrade2;
		}
		
		return output;
	}
	
	// Weapon Properties public accessors
	
	/// <summary>
	/// Returns the attack strength of the weapon. If the specified tower type
	/// is not a weapon, zero is returned.
	/// </summary>
	public float GetAttack(TowerClass type)
	{
		float attack = 0.0f;
		// A generator type casts to null here, which is why non-weapons get 0.
		WeaponProperties weaponProperty = m_TowerProperties[type] as WeaponProperties;
		if(weaponProperty != null)
		{
			attack = weaponProperty.Attack;
		}
		
		return attack;
	}
	
	/// <summary>
	/// Returns the attack strength of the weapon after Upgrade1. If the specified
	/// tower type is not a weapon, zero is returned.
	/// </summary>
	public float GetAttackUpgrade1(TowerClass type)
	{
		float attack = 0.0f;
		WeaponProperties weaponProperty = m_TowerProperties[type] as WeaponProperties;
		if(weaponProperty != null)
		{
			attack = weaponProperty.AttackUpgrade1;
		}
		
		return attack;
	}
	
	/// <summary>
	/// Returns the attack strength of the weapon after Upgrade2. If the specified
	/// tower type is not a weapon, zero is returned.
	/// </summary>
	public float GetAttackUpgrade2(TowerClass type)
	{
		float attack = 0.0f;
		WeaponProperties weaponProperty = m_TowerProperties[type] as WeaponProperties;
		if(weaponProperty != null)
		{
			attack = weaponProperty.AttackUpgrade2;
		}
		
		return attack;
	}
	
	/// <summary>
	/// Returns the attack range of the weapon. Beyond this range, the weapon
	/// will not have any impact on the aliens. If the specified tower type
	/// is not a weapon, zero is returned.
	/// </summary>
	public float GetRange(TowerClass type)
	{
		float range = 0.0f;
		WeaponProperties weaponProperty = m_TowerProperties[type] as WeaponProperties;
		if(weaponProperty != null)
		{
			range = weaponProperty.Range;
		}
		
		return range;
	}
	
	/// <summary>
	/// Returns the attack range of the weapon after Upgrade1.
	/// Beyond this range, the weapon will not have any impact on the aliens. If the specified tower type
	/// is not a weapon, zero is returned.
	/// </summary>
	public float GetRangeUpgrade1(TowerClass type)
	{
		float range = 0.0f;
		WeaponProperties weaponProperty = m_TowerProperties[type] as WeaponProperties;
		if(weaponProperty != null)
		{
			range = weaponProperty.RangeUpgrade1;
		}
		
		return range;
	}
	
	/// <summary>
	/// Returns the attack range of the weapon after Upgrade2.
	/// Beyond this range, the weapon will not have any impact on the aliens. If the specified tower type
	/// is not a weapon, zero is returned.
	/// </summary>
	public float GetRangeUpgrade2(TowerClass type)
	{
		float range = 0.0f;
		WeaponProperties weaponProperty = m_TowerProperties[type] as WeaponProperties;
		if(weaponProperty != null)
		{
			range = weaponProperty.RangeUpgrade2;
		}
		
		return range;
	}
	
	/// <summary>
	/// Returns the rate of fire for the weapon.
	/// </summary>
	public float GetRateOfFire(TowerClass type)
	{
		float rate = 0.0f;
		WeaponProperties weaponProperty = m_TowerProperties[type] as WeaponProperties;
		if(weaponProperty != null)
		{
			rate = weaponProperty.RateOfFire;
		}
		
		return rate;	
	}
	
	/// <summary>
	/// Returns the fire class of the weapon.
	/// </summary>
	public FireClass GetFireClass(TowerClass type)
	{
		// FireClass.Null is returned for generators and for unknown types.
		FireClass fireClass = FireClass.Null;
		WeaponProperties weaponProperty = m_TowerProperties[type] as WeaponProperties;
		if(weaponProperty != null)
		{
			fireClass = weaponProperty.FireType;
		}
		
		return fireClass;
	}
	
	/// <summary>
	/// Gets the weapon's fire class as a string
	/// </summary>
	public string GetFireClassString(TowerClass towerType)
	{
		FireClass fireClass = GetFireClass(towerType);
		string fireClassStr = GetFireClassString(fireClass);
		
		return fireClassStr;
	}
	
	public string GetFireClassString(FireClass fireClass)
	{
		string str = string.Empty;
		// Unlisted values, FireClass.Null included, give an empty string.
		switch(fireClass)
		{
		case FireClass.Electric: 	str = "electric"; 	break;	
		case FireClass.Flame:	str = "flame";	break;	
		case FireClass.Laser:	str = "laser";	break;		
		case FireClass.Plasma:	str = "plasma";		break;	
		case FireClass.Immobilize:	str = "immobilize";	break;		
		case FireClass.Sonic:	str = "sonic";		break;		
		}
		
		return str;
	}
	
	// Normalized properties
	/// <summary>
	/// The range is {0, 1}. This is used for UI visualization.
	/// </summary>
	public float GetPowerOutputNormalized(TowerClass type)
	{
		float output = GetPowerOutput(type);
		// This divides only the base output; upgraded values are not normalized. For example,
		// Gen_02 gives 6 / 15 = 0.4.
		return output/MaxOutput;
	}
	
	/// <summary>
	/// The range is {0, 1}. This is used for UI visualization.
	/// </summary>
	public float GetAttackNormalized(TowerClass type)
	{
		float attack = GetAttack(type);
		// For example, Weapon_21 gives 25 / 34, about 0.74.
		return attack/MaxAttack;
	}

	/// <summary>
	/// The range is {0, 1}. This is used for UI visualization.
	/// </summary>
	public float GetRangeNormalized(TowerClass type)
	{
		float range = GetRange(type);
		return range/MaxRange;
	}	

	/// <summary>
	/// The range is {0, 1}. This is used for UI visualization.
	/// </summary>
	public float GetRateOfFireNormalized(TowerClass type)
	{
		float rate = GetRateOfFire(type);
		return rate/MaxRate;
	}
	
	/// <summary>
	/// Determines whether the specified type is either one of the weapon types
	/// </summary>
	public bool IsWeapon(TowerClass type)
	{
		// This goes by the enum name, so any TowerClass whose name contains "Weapon" counts,
		// whether or not it is in the table.
		string name = type.ToString();
		if(name.Contains("Weapon"))
		{
			return true;
		}
		
		return false;
	}
	
	#region COMMON PROPERTIES FOR ALL TOWERS
	
	/// <summary>
	/// Returns the TowerClass from its index. If the index is too large,
	/// TowerClass.Null is returned.
	/// </summary>
	public TowerClass GetTowerClassForIndex(int index)
	{
		// Negative indices are not caught here. Enum.ToObject does not check that the value is
		// defined, so an index that is under 34 but undefined comes back as an unnamed TowerClass.
		if(index >= 34)
		{
			return TowerClass.Null;
		}
		
		return (TowerClass)System.Enum.ToObject(typeof(TowerClass), index);
	}
	
	/// <summary>
	/// Returns the TowerClass for the specified string. If no such TowerClass
	/// is defined, TowerClass.Null is returned.
	/// </summary>
	public TowerClass GetTowerClassForString(string name)
	{
		// IsDefined is case-sensitive, so the ignoreCase flag on Parse below never changes the
		// result. A name in the wrong case gives Null.
		if(System.Enum.IsDefined(typeof(TowerClass), name))
		{
	    	TowerClass type = (TowerClass)System.Enum.Parse(typeof(TowerClass), name, true);
			return type;
		}
		
		return TowerClass.Null;
	}
	
	/// <summary>
	/// Returns the TowerState for the specified string. If no such TowerState
	/// is defined, TowerState.Null is returned.
	/// </summary>
	public TowerState GetTowerStateForString(string name)
	{
		// The match is case-sensitive here too: IsDefined decides before Parse runs.
		if(System.Enum.IsDefined(typeof(TowerState), name))
		{
	    	TowerState state = (TowerState)System.Enum.Parse(typeof(TowerState), name, true);
			return state;
		}
		
		return TowerState.Null;
	}
	
	/// <summary>
	/// Returns the TowerUpgrade for the specified string. If no such TowerUpgrade
	/// is defined, TowerUpgrade.Null is returned.
	/// </summary>
	public TowerUpgrade GetTowerUpgradeForString(string name)
	{
		// The same rule applies: only exact-case names parse, and any other name returns Null.
		if(System.Enum.IsDefined(typeof(TowerUpgrade), name))
		{
	    	TowerUpgrade upgrade = (TowerUpgrade)System.Enum.Parse(typeof(TowerUpgrade), name, true);
			return upgrade;
		}
		
		return TowerUpgrade.Null;
	}

	#endregion
}

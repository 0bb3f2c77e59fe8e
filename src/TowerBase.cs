/*
 * Holds what every tower shares: placement, cell, cost, recycle value, current upgrade and the
 * upgrade badge. Awake finds the "BadgeAnchor" child, and Initialize places the tower, resets its
 * upgrade and forgets any badge. DisplayTowerBadge spawns a badge through EarthControl on first
 * use, parents it to the anchor, and then sets the icon. Stat properties and upgrade methods
 * default to zero, empty or no-op values for subclasses to override.
 */
using UnityEngine;

public abstract class TowerBase : MonoBehaviour, ITower
{
	// ||||||||||||||||||||||||||||| PROTECTED PROPERTIES ||||||||||||||||||||||||||||
	protected Vector3 m_UpAxis;
	
	protected TowerClass m_TowerClass;
	protected uint m_Cost;
	protected uint m_RecycleValue;
	
	protected HexagonMap.HexaCell m_Cell;
	
	protected AudioSource m_AudioSource;
	
	protected TowerUpgrade m_TowerUpgrade;
	
	// Tower signal
	protected GameObject m_BadgeAnchor;
	protected BadgeUpgrade m_BadgeUpgrade;
	
	// ||||||||||||||||||||||||||||| PUBLIC PROPERTIES ||||||||||||||||||||||||||||
	public Vector3 Position
	{
		get { return transform.position; }
	}
	
	public Quaternion Orientation
	{
		get { return transform.rotation; }
	}
	
	public TowerClass TowerClass
	{
		get { return m_TowerClass; }
	}
	
	public uint Cost
	{
		get { return m_Cost; }
	}
	
	public uint RecycleValue
	{
		get { return m_RecycleValue; }
	}
	
	public HexagonMap.HexaCell Cell
	{
		get { return m_Cell; }
	}
	
	public TowerUpgrade TowerUpgrade
	{
		get { return m_TowerUpgrade; }
	}
	
	/// <summary>
	/// Normalized stats default to 0 for towers that lack them.
	/// </summary>
	public virtual float PowerOutputNormalized
	{
		get { return 0.0f; }
	}
	
	public virtual float WeaponAttackNormalized
	{
		get { return 0.0f; }
	}
	
	public virtual float WeaponRangeNormalized
	{
		get { return 0.0f; }
	}
	
	public virtual float WeaponRateNormalized
	{
		get { return 0.0f; }
	}
	
	public virtual string WeaponFireClass
	{
		get { return string.Empty; }
	}
	
	public virtual float WeaponRange
	{
		get { return 0.0f; }
	}
	
	public virtual BadgeUpgrade TowerUpgradeBadge
	{
		get { return m_BadgeUpgrade; }
	}
	
	// ||||||||||||||||||||||||||||| UNITY MONOBEHAVIOR METHODS ||||||||||||||||||||||||||||
	protected virtual void Awake()
	{
		// FindChild looks the anchor up by name under this transform.
		Transform anchor = transform.FindChild("BadgeAnchor");
		if (anchor != null)
			m_BadgeAnchor = anchor.gameObject;
		else	Debug.LogWarning("TowerBase.Awake() "
			+ "Cannot find child object 'BadgeAnchor'.");
	}
	
	protected virtual void Start() { }
	protected virtual void Update() { }
	protected virtual void FixedUpdate() { }
	
	// ||||||||||||||||||||||||||||| PROTECTED VIRTUAL METHODS ||||||||||||||||||||||||||||
	protected virtual void DisplayTowerBadge(TowerUpgrade towerUpgrade)
	{
		// The badge is created once and reused on later calls.
		if (m_BadgeUpgrade == null)
		{
			// The badge does not yet exist, create it
			GameObject badgeObject = EarthControl
				.GetSingleton()
				.SpawnTowerBadge();
			
			m_BadgeUpgrade = badgeObject.GetComponent<BadgeUpgrade>();
			if (m_BadgeUpgrade == null)
			{
				Debug.LogWarning("TowerBase.CreateBadge() "
					+ "Cannot find component 'BadgeUpgrade' "
					+ "for object: " + badgeObject.name);
				// When the component is missing, no icon is set, and the next call spawns another
				// badge.
				return;
			}
			
			// Initialize parants & position to badge
			badgeObject.transform.position = m_BadgeAnchor.transform.position;
			badgeObject.transform.parent = m_BadgeAnchor.transform;
		}
		
		// Set badge signal
		m_BadgeUpgrade.SetUpgradeIcon(towerUpgrade);
	}
	
	// ||||||||||||||||||||||||||||| INTERFACE 'ITower' METHODS ||||||||||||||||||||||||||||
	public virtual void Initialize(Vector3 position, Quaternion orientation, HexagonMap.HexaCell cell)
	{
		transform.position = position;
		transform.rotation = orientation;
		
		// The up axis is derived from the new orientation so it matches the placed rotation.
		m_UpAxis = gameObject.transform.rotation * Vector3.up;
		m_UpAxis.Normalize();
		
		m_Cell = cell;
		
		m_TowerUpgrade = TowerUpgrade.Null;
		
		// Dropping the reference makes the next DisplayTowerBadge call spawn a new badge.
		m_BadgeUpgrade = null;          
	}
	
	/// <summary>
	/// These upgrades default to no-ops.
	/// </summary>
	public virtual void UpgradeOutput() { }
	public virtual void UpgradeAttack() { }
	public virtual void UpgradeRange() { }
	public virtual void RestoreUpgrade(TowerUpgrade upgrade) { }
}

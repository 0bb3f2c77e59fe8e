/// <summary>
/// Holds a fixed table of eight enemy classes, each with attack, armor, speed, the fire class it
/// resists and a description, behind a lazily created single instance. The constructor fills the
/// table once. The getters check the id against Count and return either the raw stat or the stat
/// divided by its maximum, which the almanac uses as a bar fill. Ids outside 0 to Count-1 get -1,
/// FireClass.Null or an empty string instead of an exception.
/// </summary>
public class EnemyProperties {
  #region Private Definitions
  /// <summary>
  /// One enemy class's values, set only through the constructor and read through getters.
  /// </summary>
  class Properties {
    private float       m_Attack;
    private float       m_Armor;
    private float       m_Speed;
    private FireClass   m_FireProtection;
    private string      m_Description;

    public Properties(float attack, float armor, float speed, FireClass fireProtection, string description) {
      m_Attack = attack;
      m_Armor = armor;
      m_Speed = speed;
      m_FireProtection = fireProtection;
      m_Description = description;
    }

    public float Attack {
      get { return m_Attack; }
    }

    public float Armor {
      get { return m_Armor; }
    }

    public float Speed {
      get { return m_Speed; }
    }

    public FireClass FireProtection {
      get { return m_FireProtection; }
    }

    public string Description {
      get { return m_Description; }
    }
  }
  #endregion
  #region Constants
  /// <summary>
  /// Number of enemy classes; InitializeProperties must fill ids 0 to Count-1 so no getter reaches
  /// a null entry.
  /// </summary>
  private const  int   Count      = 8;

  /// <summary>
  /// Divisors for the normalized getters; e.g. attack 1.0 over MaxAttack 5 gives 0.2.
  /// </summary>
  private const  float MaxAttack  = 5.0f;
  private const  float MaxArmor   = 200.0f;
  private const  float MaxSpeed   = 2.0f;
  #endregion
  #region Private Members
  private Properties[] m_EnemyProperties;
  #endregion
  #region Constructor
  private EnemyProperties() {
    InitializeProperties();
  }
  #endregion
  #region Singleton Creation
  private static EnemyProperties m_Instance = null;
  /// <summary>
  /// Builds the table on the first call and returns the same instance afterwards.
  /// </summary>
  public static EnemyProperties GetSingleton() {
    if(m_Instance == null) {
      m_Instance = new EnemyProperties();
    }
    return m_Instance;
  }
  #endregion
  #region Internal Methods
  public int NumEnemyClasses { get { return Count; } }

  private void InitializeProperties() {
    // NOTE: Make sure you have Count number of entries in m_EnemyProperties
    // for each enemy class.
    m_EnemyProperties = new Properties[Count];

    string description = "Travels fast and is usually found in large groups. Does not have protection against any type of weapon. Easier to destroy with weapons that have high rate of fire.";
    // Arguments are id, attack, armor, speed, resisted fire class and description; across ids 0 to
    // 7 attack and armor rise while speed falls.
    SetEnemyProperties( 0, 0.4f,  7.0f,  1.5f, FireClass.Null,    description );

    description       = "Relatively fast and usually travels in groups. Armor has better protection against laser fire.";
    SetEnemyProperties( 1, 0.6f,  12.0f, 1.32f, FireClass.Laser,  description );

    description       = "Ability to travel far above the ground than other aliens. Electricity does not have much of an impact on them.";
    SetEnemyProperties( 2, 0.8f,  20.0f, 1.14f, FireClass.Electric, description );

    description       = "Travel speed is average. Plasma weapons do not have much of an impact.";
    SetEnemyProperties( 3, 1.0f,  33.0f, 0.96f, FireClass.Plasma, description );

    description       = "Travels in groups. Armor is made up of Flame resistant material.";
    SetEnemyProperties( 4, 1.2f,  55.0f, 0.78f, FireClass.Flame,  description );

    description       = "Usually travels in groups. Armor is well suited for Sonic weapons.";
    SetEnemyProperties( 5, 1.4f,  95.0f, 0.6f,  FireClass.Sonic,  description );

    description       = "Moves very slowly but is hard to kill. Can travel individually or in small groups. Armor has better protection against Laser fire.";
    SetEnemyProperties( 6, 1.6f, 140.0f, 0.42f, FireClass.Laser,  description );

    description       = "Strongest enemy by far and is very hard to kill. Much harder to destroy with Plasma weapons. May travel individually or in small group.";
    SetEnemyProperties( 7, 1.8f, 250.0f, 0.35f, FireClass.Plasma, description );
  }

  /// <summary>
  /// Values over a maximum only log a warning and are still stored, so a normalized getter can then
  /// return more than 1; the id itself is not range-checked here.
  /// </summary>
  private void SetEnemyProperties(int id, float attack, float armor, float speed, FireClass fireProtection,  string description) {
    // Validate and add the enemy class
    if(attack > MaxAttack) {
      UnityEngine.Debug.LogWarning("EnemyProperties.SetEnemyStats() attack value cannot exceed the maximum for enemy: " + id);
    }

    if(armor > MaxArmor) {
      UnityEngine.Debug.LogWarning("EnemyProperties.SetEnemyStats() armor value cannot exceed the maximum for enemy: " + id);
    }

    if(speed > MaxSpeed) {
      UnityEngine.Debug.LogWarning("EnemyProperties.SetEnemyStats() speed value cannot exceed the maximum for enemy: " + id);
    }

    m_EnemyProperties[id] = new Properties(attack, armor, speed, fireProtection, description);
  }

  public float GetAttack(int id) {
    // Amount of Resource does the enemy steal from player when they reach the end
    // of the track.
    if(id >= 0 && id < Count) {
      return m_EnemyProperties[id].Attack;
    }
    return -1;
  }

  public float GetArmor(int id) {
    // Amount of health this enemy has, zero and they are destroyed
    if(id >= 0 && id < Count) {
      return m_EnemyProperties[id].Armor;
    }
    return -1;
  }

  public float GetSpeed(int id) {
    // Speed at which the enemy passes between way-points
    if(id >= 0 && id < Count) {
      return m_EnemyProperties[id].Speed;
    }
    return -1;
  }

  /// <summary>
  /// FireClass.Null for an unknown id is the same value id 0 uses to mean it resists nothing.
  /// </summary>
  public FireClass GetFireProtection(int id) {
    if(id >= 0 && id < Count) {
      return m_EnemyProperties[id].FireProtection;
    }
    return FireClass.Null;
  }

  public string GetDescription(int id) {
    if(id >= 0 && id < Count) {
      return m_EnemyProperties[id].Description;
    }
    return string.Empty;
  }

  public float GetAttackNormalized(int id) {
    if(id >= 0 && id < Count) {
      return m_EnemyProperties[id].Attack / MaxAttack;
    }
    return -1;
  }

  /// <summary>
  /// E.g. id 4 has armor 55, giving 55 / 200 = 0.275.
  /// </summary>
  public float GetArmorNormalized(int id) {
    if(id >= 0 && id < Count) {
      return m_EnemyProperties[id].Armor / MaxArmor;
    }
    return -1;
  }

  /// <summary>
  /// E.g. id 0 gives 1.5 / 2 = 0.75, the fastest class, and id 7 gives 0.35 / 2 = 0.175.
  /// </summary>
  public float GetSpeedNormalized(int id) {
    if(id >= 0 && id < Count) {
      return m_EnemyProperties[id].Speed / MaxSpeed;
    }
    return -1;
  }
  #endregion
}

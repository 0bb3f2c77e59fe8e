/// <summary>
/// The kind of damage a weapon deals and an enemy is protected against. Null is no class.
/// </summary>
public enum FireClass
{
	Null,
	Laser,
	Electric,
	Plasma,
	Flame,
	Sonic,
	Immobilize,
}

/// <summary>
/// What an enemy is doing. Saves keep the names, so they must not change.
/// </summary>
public enum EnemyState
{
	Normal,
	Walking,
	GotoAttackGen,
	AttackGen,
	ReturntoWalk,
	GotoAttackBattery,
	AttackBattery,
}

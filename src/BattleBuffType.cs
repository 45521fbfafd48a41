/// <summary>
/// Names three battle buffs, raising attack, defense or speed respectively.
/// </summary>
public enum BattleBuffType
{
	AttackUp,
	DefenseUp,
	SpeedUp
}

/// <summary>
/// Three summon kinds, numbered Normal 0, Rare 1, Special 2.
/// </summary>
public enum SummonType
{
	Normal,
	Rare,
	Special
}

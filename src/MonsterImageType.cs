/// <summary>
/// Four kinds of monster image: icon, ball, gameplay and dictionary.
/// </summary>
public enum MonsterImageType
{
	Icon,
	Ball,
	Gameplay,
	Dictionary
}

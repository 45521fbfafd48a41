/// <summary>
/// Thirteen navigation targets, from StartGame through Friend.
/// </summary>
public enum NavigationType
{
	StartGame,
	Map,
	TeamUp,
	Monster_Box,
	Monster_Dictionary,
	Fusion,
	Evolution,
	EvolutionItems,
	Sell,
	Summon,
	Shop,
	Mission,
	Friend
}

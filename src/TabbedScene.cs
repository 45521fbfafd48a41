/// <summary>
/// Six tabbed scenes, numbered 0 to 5 in declaration order.
/// </summary>
public enum TabbedScene
{
	Map,
	Party,
	Mission,
	Summon,
	Shop,
	Friend
}

/// <summary>
/// Purchase categories; MagicStone is the only one, with value 0.
/// </summary>
public enum PurchaseCategory
{
	MagicStone
}

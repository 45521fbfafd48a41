/// <summary>
/// Five feature kinds: fusion, evolution, selling, stamina restore, capacity expansion.
/// </summary>
public enum FeatureUsageType
{
	Fusion,
	Evolution,
	Sell,
	RestoreStamina,
	ExpandCapacity
}

/// <summary>
/// UI sound kinds: Positive has value 0 and Negative has 1.
/// </summary>
public enum UISoundType
{
	Positive,
	Negative
}

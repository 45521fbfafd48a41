/// <summary>
/// Three shield states, numbered 0 to 2 in declaration order.
/// </summary>
public enum ShieldCondition
{
	Perfect,
	Damaged,
	Broken
}

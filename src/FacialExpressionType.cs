/// <summary>
/// Six facial expressions, from Idle through Stunned, each named by value.
/// </summary>
public enum FacialExpressionType
{
	Idle,
	Smile,
	Laugh,
	Relief,
	Serious,
	Stunned
}

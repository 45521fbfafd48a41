/// <summary>
/// Progress kinds; Complete is the only value, numbered 0 by default.
/// </summary>
public enum ProgressType
{
	Complete
}

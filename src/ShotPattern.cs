/// <summary>
/// Two shot patterns: Straight has value 0 and Rotating has 1.
/// </summary>
public enum ShotPattern
{
	Straight,
	Rotating
}

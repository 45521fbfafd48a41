/// <summary>
/// Summon payment kinds: FriendPoint has value 0 and MagicStone has 1.
/// </summary>
public enum SummonPaymentType
{
	FriendPoint,
	MagicStone
}

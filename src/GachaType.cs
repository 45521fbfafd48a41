/// <summary>
/// Two gacha kinds, named FriendPoint and MagicStone.
/// </summary>
public enum GachaType
{
	FriendPoint,
	MagicStone
}

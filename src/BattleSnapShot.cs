/// <summary>
/// State of a battle in progress, kept so an interrupted battle can be resumed.
/// </summary>
public class BattleSnapShot {

	public FriendHelperState helperState = new FriendHelperState();
}

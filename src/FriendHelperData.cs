/// <summary>
/// The helper (a friend's or a stranger's monster) chosen for the next battle; read in the battle
/// and on the reward screen.
/// </summary>
public class FriendHelperData {

	private static FriendHelperData _instance;

	public static FriendHelperData Instance {
		get {
			if (_instance == null) {
				_instance = new FriendHelperData();
			}

			return _instance;
		}
	}

	public int playerId;
	public string playerName;
	public int currentLevel;
	public bool isFriend;
	public int monsterId;
	public int monsterLevel;
	public int extraHp;
	public int extraAttack;
	public int extraSpeed;
	public int extraLuck;

	public void SetData(int playerId, string playerName, int currentLevel, bool isFriend, int monsterId, int monsterLevel,
	                    int extraHp, int extraAttack, int extraSpeed, int extraLuck) {
		this.playerId = playerId;
		this.playerName = playerName;
		this.currentLevel = currentLevel;
		this.isFriend = isFriend;
		this.monsterId = monsterId;
		this.monsterLevel = monsterLevel;
		this.extraHp = extraHp;
		this.extraAttack = extraAttack;
		this.extraSpeed = extraSpeed;
		this.extraLuck = extraLuck;
	}

	/// <summary>
	/// Restores the helper of a resumed battle.
	/// </summary>
	public void SetData(FriendHelperState state) {
		SetData(state.playerId, state.playerName, state.currentLevel, state.isFriend, state.monsterId, state.monsterLevel,
		        state.extraHp, state.extraAttack, state.extraSpeed, state.extraLuck);
	}
}

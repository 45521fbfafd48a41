/// <summary>
/// Holds the snapshot of a battle in progress. WasInBattle stays false until a battle has stored a
/// snapshot; Reset discards it.
/// </summary>
public class BattleSnapShotManager {

	private static BattleSnapShotManager _instance;

	private BattleSnapShot snapShot;

	public static BattleSnapShotManager Instance {
		get {
			if (_instance == null) {
				_instance = new BattleSnapShotManager();
			}

			return _instance;
		}
	}

	public bool WasInBattle {
		get { return snapShot != null; }
	}

	public BattleSnapShot GetBattleSnapShot() {
		return snapShot;
	}

	public void Reset() {
		snapShot = null;
	}
}

/// <summary>
/// Keeps the snapshot of a battle in progress in the local save, so the next launch can offer to
/// resume it. WasInBattle stays false until a battle has stored a snapshot; Reset discards it.
/// </summary>
public class BattleSnapShotManager {

	private const string snapShotIdentifier = "battle.sts?tag=snapShot";

	private static BattleSnapShotManager _instance;

	public static BattleSnapShotManager Instance {
		get {
			if (_instance == null) {
				_instance = new BattleSnapShotManager();
			}

			return _instance;
		}
	}

	public bool WasInBattle {
		get { return ES2.Exists(snapShotIdentifier); }
	}

	/// <summary>
	/// Reads the saved snapshot; only call it when WasInBattle.
	/// </summary>
	public BattleSnapShot GetBattleSnapShot() {
		BattleSnapShot snapShot = new BattleSnapShot();
		using (ES2Reader reader = ES2Reader.Create(snapShotIdentifier)) {
			snapShot.DeserializeData(reader);
		}
		return snapShot;
	}

	/// <summary>
	/// Replaces the saved snapshot with this one.
	/// </summary>
	public void SaveBattleSnapShot(BattleSnapShot snapShot) {
		using (ES2Writer writer = ES2Writer.Create(snapShotIdentifier)) {
			snapShot.SerializeData(writer);
			writer.Save();
		}
	}

	public void Reset() {
		ES2.Delete(snapShotIdentifier);
	}
}

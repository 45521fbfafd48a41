using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Carries one battle's context and results across scenes: map, battle, reward, map.
/// </summary>
public class BattlePersistentData {

	private static BattlePersistentData _instance;

	public static BattlePersistentData Instance {
		get {
			if (_instance == null) {
				_instance = new BattlePersistentData();
			}

			return _instance;
		}
	}

	/// <summary>
	/// For an event battle areaId holds the event id.
	/// </summary>
	public int areaId;
	public int questId;
	public int partyId;
	public bool isEvent;

	/// <summary>
	/// Set when a battle is entered; the map clears it after reopening the quest selection.
	/// </summary>
	public bool hasEngagedBattle;

	public List<int> eggDroppedIds = new List<int>();
	public List<int> evoDroppedIds = new List<int>();
	public List<int> evoDroppedAmount = new List<int>();

	public int totalGold;
	public int comboCount;
	public int totalTurnTaken;

	public QuestRewards questRewards;

	/// <summary>
	/// The player data as it was before the battle, for the reward screen's before/after view.
	/// </summary>
	public JSONObject stalePlayerData;

	/// <summary>
	/// Starts a new battle: the results of the previous one are dropped.
	/// </summary>
	public void SetBattleId(int areaId, int questId) {
		this.areaId = areaId;
		this.questId = questId;

		hasEngagedBattle = true;

		eggDroppedIds.Clear();
		evoDroppedIds.Clear();
		evoDroppedAmount.Clear();

		totalGold = 0;
		comboCount = 0;
		totalTurnTaken = 0;
	}
}

/*
 * Keeps two JSON trees in memory, the static game tables and the player record, and reads or edits
 * them for the rest of the game. SetupStaticData has to run before any table lookup, because it
 * turns each id-keyed table into an id-to-position dictionary so that a lookup is one dictionary
 * hit. Areas, quests, events and description bonuses are read by their position instead. Player
 * data arrives whole through UpdatePlayerData or in parts through the other Update methods. The
 * Add, Claim and Move methods edit the held record in place and raise dataUpdated so that
 * listeners can redraw. Time stamps are written and read in one fixed format against the device
 * clock.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Boomlagoon.JSON;

/// <summary>
/// Holds the static game tables (from GET /v1/statics) and the player data (from the player
/// routes), and answers every query on them.
/// A box id is the server id of an ally box ("id" in ally_boxes, also what parties keep in
/// monster_box_id). UpdateBoxId maps each box id to its position in the ally_boxes list.
/// </summary>
public class DBManager : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake; any later DBManager removes its own component, so every caller
	/// reaches this one instance's data.
	/// </summary>
	public static DBManager Instance;

	/// <summary>
	/// Raised after the changes to the held player data made below, though not by UpdateHelperData;
	/// listeners redraw from the new values.
	/// </summary>
	public event Action dataUpdated;

	/// <summary>
	/// Fixed-width digits from the year down to the milliseconds, so an ordinal string comparison
	/// of two stamps orders them in time, which the box sort relies on.
	/// </summary>
	private const string timeStampFormat = "yyyyMMddHHmmssfff";
	/// <summary>
	/// The cap IsFriendListFull compares the length of the friends list with.
	/// </summary>
	private const int maxFriendCount = 50;

	/// <summary>
	/// Both start empty, so SetupStaticData and UpdatePlayerData must run before the getters have
	/// anything to read.
	/// </summary>
	private JSONObject staticData = new JSONObject();
	private JSONObject playerData = new JSONObject();
	/// <summary>
	/// The helper list from the last UpdateHelperData, handed out as it is by GetHelperData.
	/// </summary>
	private JSONArray helperData = new JSONArray();

	/// <summary>
	/// Each dictionary maps a table id to its position in the matching static array and is rebuilt
	/// by SetupStaticData; an id absent from the table makes the lookups throw
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<int, int> monsterIdListIndex = new Dictionary<int, int>();
	private Dictionary<int, int> activeSkillIdListIndex = new Dictionary<int, int>();
	private Dictionary<int, int> attackIdListIndex = new Dictionary<int, int>();
	private Dictionary<int, int> evolutionItemIdListIndex = new Dictionary<int, int>();
	private Dictionary<int, int> missionIdListIndex = new Dictionary<int, int>();
	/// <summary>
	/// Summon type text, such as "normal", to its position in summon_data.
	/// </summary>
	private Dictionary<string, int> summonIndex = new Dictionary<string, int>();

	// Box id -> position in ally_boxes, as of the last UpdateBoxId.
	private Dictionary<int, int> boxIdListIndex = new Dictionary<int, int>();

	/// <summary>
	/// Starts true; this class only stores it and hands it back through the two methods at the end
	/// of the TIME region.
	/// </summary>
	private bool needToRefreshTimeStamp = true;

	/// <summary>
	/// Sent with the player lookup request in FindPlayerId.
	/// </summary>
	private Dictionary<string, string> headers = new Dictionary<string, string>();

	void Awake() {
		// A second DBManager removes its own component and leaves the first one's data in place.
		if (Instance != null) {
			Destroy(this);
			return;
		}

		Instance = this;
		// Kept across scene loads, so data fetched in one scene can still be read after the next
		// scene loads.
		DontDestroyOnLoad(gameObject);

		// Both the request and the answer are JSON.
		headers["Content-Type"] = "application/json";
		headers["Accept"] = "application/json";
		headers["App-key"] = "YOUR_APP_KEY";
		headers["App-secret"] = "YOUR_APP_SECRET";
		headers["Device-type"] = "android";
	}

	#region STATIC DATA
	public void SetupStaticData(string json) {
		// Replaces every table at once; the dictionaries below must be rebuilt along with it, or
		// lookups would return positions in the old arrays.
		staticData = JSONObject.Parse(json);

		// If two entries share an id, the later position wins, because GetIdListIndex assigns
		// through the indexer.
		monsterIdListIndex = GetIdListIndex(staticData["monsters"].Array);
		activeSkillIdListIndex = GetIdListIndex(staticData["active_skills"].Array);
		attackIdListIndex = GetIdListIndex(staticData["attacks"].Array);
		evolutionItemIdListIndex = GetIdListIndex(staticData["evolution_items"].Array);
		missionIdListIndex = GetIdListIndex(staticData["missions"].Array);

		// Cleared first because, unlike the id dictionaries, summonIndex is filled in place and
		// would otherwise keep types from earlier static data.
		summonIndex.Clear();
		JSONArray summonData = staticData["summon_data"].Array;
		for (int i = 0; i < summonData.Length; i++) {
			summonIndex[summonData[i].Obj["type"].Str] = i;
		}

		Debug.Log("Static data set up. Server game version " + staticData["game_version"].Str);
	}

	/// <summary>
	/// Example: ids [10, 4, 7] give {10:0, 4:1, 7:2}; an empty array gives an empty dictionary.
	/// </summary>
	private Dictionary<int, int> GetIdListIndex(JSONArray list) {
		Dictionary<int, int> result = new Dictionary<int, int>();
		for (int i = 0; i < list.Length; i++) {
			result[(int)list[i].Obj["id"].Number] = i;
		}
		return result;
	}

	/// <summary>
	/// Plain string equality, so versions that differ only in how they are written, such as a
	/// trailing zero, count as a mismatch.
	/// </summary>
	public bool CheckClientServerGameVersion() {
		string serverVersion = staticData["game_version"].Str;
		Debug.Log("Client version " + Constants.clientGameVersion + ", server version " + serverVersion);
		return serverVersion == Constants.clientGameVersion;
	}
	#endregion /STATIC DATA

	#region PLAYER DATA
	/// <summary>
	/// Returns the live record rather than a copy; edits made through it change the held data
	/// without raising dataUpdated.
	/// </summary>
	public JSONObject GetPlayerData() {
		return playerData;
	}

	/// <summary>
	/// Also records each box monster as owned in the monster dictionary.
	/// </summary>
	public void UpdatePlayerData(string json) {
		// Replaces the whole record but leaves boxIdListIndex as it was, which
		// GetServerAddedSummonMonster relies on to spot boxes that are new.
		playerData = JSONObject.Parse(json);
		JSONArray allyBoxes = playerData["ally_boxes"].Array;
		// One call per box, so a monster held in several boxes is saved once for each of them.
		for (int i = 0; i < allyBoxes.Length; i++) {
			LocalSaveManager.Instance.SaveAllyDictionaryId((int)allyBoxes[i].Obj["monster_id"].Number);
		}
		NotifyDataUpdated();
	}

	/// <summary>
	/// Takes only the stamina count and its time stamp from the answer; the rest of the player
	/// record is kept.
	/// </summary>
	public void UpdatePlayerDataStamina(string json) {
		JSONObject data = JSONObject.Parse(json);
		playerData["stamina_points"] = data["stamina_points"].Number;
		playerData["stamina_time_stamp"] = data["stamina_time_stamp"].Str;
		NotifyDataUpdated();
	}

	/// <summary>
	/// Only the two friend lists are replaced.
	/// </summary>
	public void UpdatePlayerDataFriends(string json) {
		JSONObject data = JSONObject.Parse(json);
		playerData["friends"] = data["friends"].Array;
		playerData["friend_requests"] = data["friend_requests"].Array;
		NotifyDataUpdated();
	}

	/// <summary>
	/// Only the messages list is replaced.
	/// </summary>
	public void UpdatePlayerDataMessage(string json) {
		JSONObject data = JSONObject.Parse(json);
		playerData["messages"] = data["messages"].Array;
		NotifyDataUpdated();
	}

	/// <summary>
	/// Helpers are kept apart from the player record, and this update does not raise dataUpdated.
	/// </summary>
	public void UpdateHelperData(string json) {
		helperData = JSONObject.Parse(json)["helpers"].Array;
	}

	/// <summary>
	/// The event is null when nothing is subscribed, and invoking it then would throw
	/// NullReferenceException.
	/// </summary>
	private void NotifyDataUpdated() {
		if (dataUpdated != null) {
			dataUpdated();
		}
	}

	public int GetPlayerId() {
		// JSON numbers come back as doubles; the cast truncates toward zero.
		return (int)playerData["id"].Number;
	}

	public int GetPlayerLevel() {
		return (int)playerData["level"].Number;
	}

	/// <summary>
	/// Total exp at which the given level ends. 0 below level 1; the last row's total at or past
	/// the top of the table.
	/// </summary>
	public float GetPlayerExpToNext(int level) {
		// Example: with rows whose total_exp is 100, 250 and 450, level 2 gives 250, level 0 gives
		// 0, and level 9 is clamped to 3 and gives 450.
		JSONArray levels = staticData["player_levels"].Array;
		if (level < 1) {
			return 0;
		}
		if (level > levels.Length) {
			level = levels.Length;
		}
		return (float)levels[level - 1].Obj["total_exp"].Number;
	}

	public int GetPlayerGold() {
		return (int)playerData["gold"].Number;
	}

	public int GetPlayerTimeZone() {
		if (!playerData.ContainsKey("time_zone")) {
			// A record without time_zone gets a fixed fallback value rather than a read of a
			// missing key.
			return 500;
		}
		return (int)playerData["time_zone"].Number;
	}

	public int GetMagicStoneAmount() {
		return (int)playerData["magic_stones"].Number;
	}

	public int GetFriendPointAmount() {
		return (int)playerData["friend_points"].Number;
	}

	public int GetMaxFriendPointAmount() {
		return (int)playerData["max_friend_points"].Number;
	}

	public int GetAllyBoxCapacity() {
		return (int)playerData["ally_box_capacity"].Number;
	}

	/// <summary>
	/// The amount may be negative; nothing bounds the result.
	/// </summary>
	public void AddAllyBoxCapacity(int amount) {
		playerData["ally_box_capacity"] = GetAllyBoxCapacity() + amount;
		NotifyDataUpdated();
	}

	/// <summary>
	/// Negative amounts subtract, and the total is not clamped at 0.
	/// </summary>
	public void AddGold(int amount) {
		playerData["gold"] = GetPlayerGold() + amount;
		NotifyDataUpdated();
	}

	/// <summary>
	/// BattleManager.RevivePlayer spends a stone here by passing -1; the count is not clamped at 0.
	/// </summary>
	public void AddMagicStone(int amount) {
		playerData["magic_stones"] = GetMagicStoneAmount() + amount;
		NotifyDataUpdated();
	}

	/// <summary>
	/// Friend points never go past max_friend_points.
	/// </summary>
	public void AddFriendPoints(int amount) {
		// Example: 95 points with a maximum of 100, plus 20, gives 100 rather than 115. A negative
		// amount is not floored at 0.
		playerData["friend_points"] = Mathf.Min(GetFriendPointAmount() + amount, GetMaxFriendPointAmount());
		NotifyDataUpdated();
	}

	/// <summary>
	/// Experience is the total since level 1. Each level passed takes the next row's stamina
	/// maximum; experience_to_level_up is what is left to the next level.
	/// </summary>
	public void AddPlayerExp(int amount) {
		// Example: level 1 with 90 exp gains 30 and reaches 120. If row 0's total is 100 and row
		// 1's is 250, the loop raises the player to level 2 and stops, and 130 is left to level
		// up.
		int experience = (int)playerData["experience"].Number + amount;
		int level = GetPlayerLevel();
		int maxLevel = staticData["player_levels"].Array.Length;

		// Each pass checks the total at which the current level ends, and the loop stops at the
		// table's last level even when experience is past that level's total.
		while (level < maxLevel && experience >= GetPlayerExpToNext(level)) {
			level++;
			// Row level - 1 is the row of the level just reached, so the stamina maximum follows
			// the new level, not the old one.
			playerData["max_stamina_points"] = staticData["player_levels"].Array[level - 1].Obj["max_stamina_points"].Number;
			Debug.Log("Player level up: " + level);
		}

		playerData["level"] = level;
		playerData["experience"] = experience;
		// Clamped at 0 because, at the last level, experience can be past that level's total.
		playerData["experience_to_level_up"] = Mathf.Max(0, (int)GetPlayerExpToNext(level) - experience);
		NotifyDataUpdated();
	}
	#endregion /PLAYER DATA

	#region STAMINA
	public int GetStaminaAmount() {
		return (int)playerData["stamina_points"].Number;
	}

	/// <summary>
	/// questId is the quest's position in the area, as in GetQuestData; event quests are not looked
	/// up here.
	/// </summary>
	public int GetStaminaCost(int areaId, int questId) {
		return (int)GetQuestData(areaId, questId)["cost"].Number;
	}

	/// <summary>
	/// Stamina at or above max_stamina_points counts as full.
	/// </summary>
	public bool IsStaminaFull() {
		return GetStaminaAmount() >= (int)playerData["max_stamina_points"].Number;
	}

	/// <summary>
	/// Time since the last stamina point was recovered (or since the stamina stopped being full).
	/// </summary>
	public TimeSpan GetStaminaTimeStampInterval() {
		// Both sides use the device's local clock, so changing the device time changes this
		// interval.
		return DateTime.Now - ParseFormattedTimeStamp(playerData["stamina_time_stamp"].Str);
	}

	/// <summary>
	/// Stamina stays within 0 and the maximum. A recovered point moves the timestamp on by one
	/// cooldown; reaching the maximum, or spending from a full bar, sets it to now.
	/// </summary>
	public void AddStamina(int amount) {
		int maxStamina = (int)playerData["max_stamina_points"].Number;
		int stamina = GetStaminaAmount();
		// Taken before any change, because the spending branch needs to know whether recovery was
		// paused.
		bool wasFull = IsStaminaFull();

		// Adding to a full bar changes nothing; otherwise stamina is capped at the maximum.
		// Example: 8 of 10 plus 5 gives 10, and the stamp becomes now.
		if (amount > 0 && !wasFull) {
			stamina = Mathf.Min(stamina + amount, maxStamina);
			if (stamina >= maxStamina) {
				playerData["stamina_time_stamp"] = GetFormattedTimeStamp();
			} else {
				DateTime timeStamp = ParseFormattedTimeStamp(playerData["stamina_time_stamp"].Str);
				// Below the maximum, each recovered point moves the stamp one cooldown later, so
				// time already spent toward the next point carries over. Example: adding 2 moves
				// it by 2 × staminaCooldown seconds.
				playerData["stamina_time_stamp"] = GetFormattedTimeStamp(timeStamp.AddSeconds(amount * Constants.staminaCooldown));
			}
		} else if (amount < 0) {
			// Spending floors at 0. Spending from a full bar starts the recovery clock now;
			// otherwise the running clock is kept.
			stamina = Mathf.Max(0, stamina + amount);
			if (wasFull) {
				playerData["stamina_time_stamp"] = GetFormattedTimeStamp();
			}
		}

		// An amount of 0 leaves both the stamina and the stamp as they were, but dataUpdated is
		// still raised.
		playerData["stamina_points"] = stamina;
		NotifyDataUpdated();
	}

	/// <summary>
	/// Logs the stamina, its maximum, the stamp, the seconds since the stamp and whether the bar is
	/// full; changes nothing.
	/// </summary>
	public void TestStamina() {
		Debug.Log("[DBManager] Stamina " + GetStaminaAmount() + "/" + playerData["max_stamina_points"].Number +
			", time stamp " + playerData["stamina_time_stamp"].Str +
			", " + (int)GetStaminaTimeStampInterval().TotalSeconds + " s ago, full: " + IsStaminaFull());
	}
	#endregion /STAMINA

	#region ALLY BOXES
	/// <summary>
	/// Maps every box id to its current position in ally_boxes. Called after each server answer
	/// that changes the boxes; boxes added since the last call count as added by the server.
	/// </summary>
	public void UpdateBoxId() {
		// Rebuilt from scratch so that removed boxes drop out; boxes sharing an id keep the later
		// position.
		boxIdListIndex.Clear();
		JSONArray allyBoxes = playerData["ally_boxes"].Array;
		for (int i = 0; i < allyBoxes.Length; i++) {
			boxIdListIndex[(int)allyBoxes[i].Obj["id"].Number] = i;
		}
	}

	/// <summary>
	/// Tries the cached position first and accepts it only if the box there still has that id,
	/// since the list may have changed since UpdateBoxId; otherwise it scans from the start.
	/// </summary>
	public int GetAllyBoxListIndexFromBoxId(int boxId) {
		JSONArray allyBoxes = playerData["ally_boxes"].Array;
		int index;
		if (boxIdListIndex.TryGetValue(boxId, out index) && index < allyBoxes.Length && (int)allyBoxes[index].Obj["id"].Number == boxId) {
			return index;
		}

		for (int i = 0; i < allyBoxes.Length; i++) {
			if ((int)allyBoxes[i].Obj["id"].Number == boxId) {
				return i;
			}
		}
		// Constants.defaultId signals that no box has that id.
		return Constants.defaultId;
	}

	/// <summary>
	/// The box's current position in ally_boxes.
	/// </summary>
	public int GetUpdatedBoxId(int boxId) {
		return GetAllyBoxListIndexFromBoxId(boxId);
	}

	/// <summary>
	/// Returns the live box record, so changing it changes the held player data; an unknown id logs
	/// an error and gives null.
	/// </summary>
	public JSONObject GetAllyBoxData(int boxId) {
		int index = GetAllyBoxListIndexFromBoxId(boxId);
		if (index == Constants.defaultId) {
			Debug.LogError("No ally box with box id " + boxId);
			return null;
		}
		return playerData["ally_boxes"].Array[index].Obj;
	}

	/// <summary>
	/// 0 for an unknown box.
	/// </summary>
	public int GetMonsterIdFromBoxId(int boxId) {
		// Because this goes through GetAllyBoxData, an unknown box also logs an error before 0 is
		// returned.
		JSONObject allyBox = GetAllyBoxData(boxId);
		if (allyBox == null) {
			return 0;
		}
		return (int)allyBox["monster_id"].Number;
	}

	/// <summary>
	/// Copies the box's fields into an AllyBoxData for code that does not read JSON.
	/// </summary>
	public AllyBoxData GetMonsterVariableData(int boxId) {
		JSONObject allyBox = GetAllyBoxData(boxId);

		AllyBoxData data = new AllyBoxData();
		data.id = (int)allyBox["id"].Number;
		data.monster_id = (int)allyBox["monster_id"].Number;
		data.current_level = (int)allyBox["current_level"].Number;
		data.current_exp = (int)allyBox["current_exp"].Number;
		data.extra_hp = (int)allyBox["extra_hp"].Number;
		data.extra_attack = (int)allyBox["extra_attack"].Number;
		data.extra_speed = allyBox["extra_speed"].Number;
		data.extra_luck = (int)allyBox["extra_luck"].Number;
		data.obtained_timestamp = allyBox["obtained_timestamp"].Str;
		data.is_lock = allyBox["is_lock"].Boolean;
		return data;
	}

	/// <summary>
	/// The ids come in ally_boxes order, which is not the order produced by the SORT methods.
	/// </summary>
	public List<int> GetAllAllyIds() {
		List<int> ids = new List<int>();
		JSONArray allyBoxes = playerData["ally_boxes"].Array;
		for (int i = 0; i < allyBoxes.Length; i++) {
			ids.Add((int)allyBoxes[i].Obj["id"].Number);
		}
		return ids;
	}

	/// <summary>
	/// A box count at or above capacity counts as full.
	/// </summary>
	public bool isMonsterBoxFull() {
		return playerData["ally_boxes"].Array.Length >= GetAllyBoxCapacity();
	}

	/// <summary>
	/// Scans the monster_box_id list of each party and returns true at the first match.
	/// </summary>
	public bool IsMonsterPartOfAnyParty(int boxId) {
		JSONArray parties = playerData["parties"].Array;
		for (int i = 0; i < parties.Length; i++) {
			JSONArray boxIds = parties[i].Obj["monster_box_id"].Array;
			for (int j = 0; j < boxIds.Length; j++) {
				if ((int)boxIds[j].Number == boxId) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Adds a new box (id -1 until the server gives it one) for each monster id, and returns the
	/// added boxes.
	/// </summary>
	public JSONValue AddMonsters(List<int> monsterIds) {
		// New boxes go straight into the held ally_boxes, so the box count and isMonsterBoxFull
		// include them at once; they are also put into the returned array.
		JSONArray added = new JSONArray();
		JSONArray allyBoxes = playerData["ally_boxes"].Array;

		for (int i = 0; i < monsterIds.Count; i++) {
			JSONObject allyBox = new JSONObject();
			// Constants.defaultId marks a box the server has not yet given an id.
			allyBox["id"] = Constants.defaultId;
			allyBox["monster_id"] = monsterIds[i];
			allyBox["current_level"] = 1;
			allyBox["current_exp"] = 0;
			allyBox["extra_hp"] = 0;
			allyBox["extra_attack"] = 0;
			allyBox["extra_speed"] = 0;
			allyBox["extra_luck"] = 0;
			// Stamped with the current time, so the new boxes sort as the newest in the SORT
			// methods.
			allyBox["obtained_timestamp"] = GetFormattedTimeStamp();
			allyBox["is_lock"] = false;

			allyBoxes.Add(allyBox);
			added.Add(new JSONObject(allyBox));
		}

		// Raised even when monsterIds is empty, in which case an empty array is returned.
		NotifyDataUpdated();
		return added;
	}

	public int GetMonsterLevel(int boxId) {
		return (int)GetAllyBoxData(boxId)["current_level"].Number;
	}

	/// <summary>
	/// MonsterGrowthCalculator scales HP from base_hp, max_hp, the box's level and max_level, and
	/// the box's extra_hp is then added.
	/// </summary>
	public int GetHealthFromBoxId(int boxId) {
		JSONObject allyBox = GetAllyBoxData(boxId);
		JSONObject monster = GetMonsterData((int)allyBox["monster_id"].Number);
		return MonsterGrowthCalculator.getImprovedBaseHP((int)monster["base_hp"].Number, (int)monster["max_hp"].Number,
			(int)allyBox["current_level"].Number, (int)monster["max_level"].Number) + (int)allyBox["extra_hp"].Number;
	}

	/// <summary>
	/// Same pattern as HP, for attack.
	/// </summary>
	private int GetAttackFromBoxId(int boxId) {
		JSONObject allyBox = GetAllyBoxData(boxId);
		JSONObject monster = GetMonsterData((int)allyBox["monster_id"].Number);
		return MonsterGrowthCalculator.getImprovedBaseATK((int)monster["base_attack"].Number, (int)monster["max_attack"].Number,
			(int)allyBox["current_level"].Number, (int)monster["max_level"].Number) + (int)allyBox["extra_attack"].Number;
	}

	/// <summary>
	/// Speed stays a float here; the speed sort rounds it.
	/// </summary>
	private float GetSpeedFromBoxId(int boxId) {
		JSONObject allyBox = GetAllyBoxData(boxId);
		JSONObject monster = GetMonsterData((int)allyBox["monster_id"].Number);
		return MonsterGrowthCalculator.getImprovedBaseSPD((float)monster["base_speed"].Number, (float)monster["max_speed"].Number,
			(int)allyBox["current_level"].Number, (int)monster["max_level"].Number) + (float)allyBox["extra_speed"].Number;
	}

	/// <summary>
	/// Luck does not grow with level: it is the table's luck plus extra_luck.
	/// </summary>
	public int GetTotalLuckFromBoxId(int boxId) {
		JSONObject allyBox = GetAllyBoxData(boxId);
		return (int)GetMonsterData((int)allyBox["monster_id"].Number)["luck"].Number + (int)allyBox["extra_luck"].Number;
	}

	/// <summary>
	/// Selling gives sell_price for each level.
	/// </summary>
	public int GetMonsterPriceFromBoxId(int boxId) {
		// Example: a sell_price of 100 at level 5 gives 500.
		JSONObject allyBox = GetAllyBoxData(boxId);
		return (int)GetMonsterData((int)allyBox["monster_id"].Number)["sell_price"].Number * (int)allyBox["current_level"].Number;
	}
	#endregion /ALLY BOXES

	#region SORT
	/// <summary>
	/// Gives the sort key of one box from its id, its record and its monster's static data.
	/// </summary>
	private delegate int SortValue(int boxId, JSONObject allyBox, JSONObject monster);

	/// <summary>
	/// Highest sort value first; equal values keep the newest monster first.
	/// </summary>
	private List<SortIntAllyBoxData> GetMonsterBoxIdsSortBy(SortValue sortValue) {
		List<SortIntAllyBoxData> result = new List<SortIntAllyBoxData>();
		// Maps each box id to its obtained time stamp, for the tie-breaks.
		Dictionary<int, string> obtained = new Dictionary<int, string>();
		JSONArray allyBoxes = playerData["ally_boxes"].Array;

		for (int i = 0; i < allyBoxes.Length; i++) {
			JSONObject allyBox = allyBoxes[i].Obj;
			int boxId = (int)allyBox["id"].Number;
			int monsterId = (int)allyBox["monster_id"].Number;
			result.Add(new SortIntAllyBoxData(boxId, monsterId, sortValue(boxId, allyBox, GetMonsterData(monsterId))));
			obtained[boxId] = allyBox["obtained_timestamp"].Str;
		}

		// Orders by higher sortData first, then the later obtained stamp, then the higher box id,
		// so that equal keys still end in a fixed order.
		result.Sort(delegate(SortIntAllyBoxData a, SortIntAllyBoxData b) {
			if (a.sortData != b.sortData) {
				return b.sortData.CompareTo(a.sortData);
			}
			// An ordinal comparison works because the stamp is fixed-width digits with the year
			// first.
			int byObtained = string.CompareOrdinal(obtained[b.id], obtained[a.id]);
			if (byObtained != 0) {
				return byObtained;
			}
			return b.id.CompareTo(a.id);
		});
		return result;
	}

	public List<SortIntAllyBoxData> GetMonsterBoxIdsSortByObtained() {
		// Every key is 0, so only the tie-breaks decide: newest obtained first, then the higher
		// box id.
		return GetMonsterBoxIdsSortBy(delegate(int boxId, JSONObject allyBox, JSONObject monster) { return 0; });
	}

	public List<SortIntAllyBoxData> GetMonsterBoxIdsSortByHp() {
		// HP here includes both level growth and extra_hp.
		return GetMonsterBoxIdsSortBy(delegate(int boxId, JSONObject allyBox, JSONObject monster) { return GetHealthFromBoxId(boxId); });
	}

	/// <summary>
	/// Locked (favourite) monsters first.
	/// </summary>
	public List<SortIntAllyBoxData> GetMonsterBoxIdsSortByFavourite() {
		// Reads locks from LocalSaveManager, not from the box's is_lock field; locked boxes get 1
		// and sort first.
		return GetMonsterBoxIdsSortBy(delegate(int boxId, JSONObject allyBox, JSONObject monster) {
			return LocalSaveManager.Instance.IsAllyBoxLocked(boxId) ? 1 : 0;
		});
	}

	/// <summary>
	/// Fire, Water, Plant, Light, Darkness, then by monster id.
	/// </summary>
	public List<SortIntAllyBoxData> GetMonsterBoxIdsSortByElement() {
		return GetMonsterBoxIdsSortBy(delegate(int boxId, JSONObject allyBox, JSONObject monster) {
			// Negated because the sort puts high values first. Example: Fire monster 12 gives -12
			// and Water monster 3 gives -10003; -12 is higher, so the Fire monster comes first.
			return -(GetElementOrder(monster["element"].Str) * 10000 + (int)monster["id"].Number);
		});
	}

	/// <summary>
	/// Any other Elements value gets 5 and sorts after these five.
	/// </summary>
	private int GetElementOrder(string element) {
		switch (ParseElementFromString(element)) {
			case Elements.Fire: return 0;
			case Elements.Water: return 1;
			case Elements.Plant: return 2;
			case Elements.Light: return 3;
			case Elements.Darkness: return 4;
			default: return 5;
		}
	}

	public List<SortIntAllyBoxData> GetMonsterBoxIdsSortByAtk() {
		return GetMonsterBoxIdsSortBy(delegate(int boxId, JSONObject allyBox, JSONObject monster) { return GetAttackFromBoxId(boxId); });
	}

	public List<SortIntAllyBoxData> GetMonsterBoxIdsSortBySpd() {
		// Rounded, so speeds of 2.6 and 3.4 both sort as 3 and fall through to the tie-breaks.
		return GetMonsterBoxIdsSortBy(delegate(int boxId, JSONObject allyBox, JSONObject monster) { return Mathf.RoundToInt(GetSpeedFromBoxId(boxId)); });
	}

	public List<SortIntAllyBoxData> GetMonsterBoxIdsSortByLuk() {
		return GetMonsterBoxIdsSortBy(delegate(int boxId, JSONObject allyBox, JSONObject monster) { return GetTotalLuckFromBoxId(boxId); });
	}

	public List<SortIntAllyBoxData> GetMonsterBoxIdsSortByLv() {
		return GetMonsterBoxIdsSortBy(delegate(int boxId, JSONObject allyBox, JSONObject monster) { return (int)allyBox["current_level"].Number; });
	}

	public List<SortIntAllyBoxData> GetMonsterBoxIdsSortByRarity() {
		return GetMonsterBoxIdsSortBy(delegate(int boxId, JSONObject allyBox, JSONObject monster) { return (int)monster["rarity"].Number; });
	}
	#endregion /SORT

	#region MONSTERS
	/// <summary>
	/// The live monsters array, in table order.
	/// </summary>
	public JSONArray GetAllMonsterData() {
		return staticData["monsters"].Array;
	}

	public JSONObject GetMonsterData(int monsterId) {
		// Throws KeyNotFoundException for an id that is not in the monsters table.
		return staticData["monsters"].Array[monsterIdListIndex[monsterId]].Obj;
	}

	public string GetMonsterName(int monsterId) {
		// Localised fields are keyed by the field name followed by Constants.Language.
		return GetMonsterData(monsterId)["name_" + Constants.Language].Str;
	}

	/// <summary>
	/// The monster at level 1, as the dictionary shows it.
	/// </summary>
	public GeneralMonsterData GetDictionaryGeneralMonsterData(int monsterId) {
		return GetGeneralMonsterData(monsterId, 1);
	}

	/// <summary>
	/// The level comes from the box; the stats come from the table, as they do for the dictionary.
	/// </summary>
	public GeneralMonsterData GetBoxGeneralMonsterData(int boxId) {
		JSONObject allyBox = GetAllyBoxData(boxId);
		return GetGeneralMonsterData((int)allyBox["monster_id"].Number, (int)allyBox["current_level"].Number);
	}

	/// <summary>
	/// The stats are the table's base and max values, not scaled to the level; only
	/// reactiveSkillDamage uses the level.
	/// </summary>
	private GeneralMonsterData GetGeneralMonsterData(int monsterId, int level) {
		JSONObject monster = GetMonsterData(monsterId);
		JSONObject activeSkill = GetActiveSkill((int)monster["active_skill_id"].Number);
		// The reactive skill is an entry of the attacks table, so it is read with GetAttackData.
		JSONObject reactiveSkill = GetAttackData((int)monster["reactive_skill_id"].Number);

		GeneralMonsterData data = new GeneralMonsterData();
		data.id = monsterId;
		data.monsterName = monster["name_" + Constants.Language].Str;
		data.level = level;
		data.maxLevel = (int)monster["max_level"].Number;
		data.attack = (int)monster["base_attack"].Number;
		data.maxAttack = (int)monster["max_attack"].Number;
		data.speed = (float)monster["base_speed"].Number;
		data.maxSpeed = (float)monster["max_speed"].Number;
		data.luck = (int)monster["luck"].Number;
		data.hp = (int)monster["base_hp"].Number;
		data.maxHp = (int)monster["max_hp"].Number;
		data.race = monster["race_" + Constants.Language].Str;
		data.type = monster["type_" + Constants.Language].Str;
		data.shotType = monster["launch_type"].Str;
		data.rarity = (int)monster["rarity"].Number;
		data.element = ParseElementFromString(monster["element"].Str);
		data.activeSkillName = activeSkill["name_" + Constants.Language].Str;
		data.activeSkillDescription = activeSkill["description_" + Constants.Language].Str;
		data.activeSkillCountdown = (int)monster["active_skill_countdown"].Number;
		data.reactiveSkillName = reactiveSkill["name_" + Constants.Language].Str;
		data.reactiveSkillDescription = reactiveSkill["description_" + Constants.Language].Str;
		data.reactiveSkillDamage = MonsterGrowthCalculator.GetReactiveAttackDamage(level, data.maxLevel,
			(int)monster["reactive_skill_min_attack"].Number, (int)monster["reactive_skill_max_attack"].Number);
		return data;
	}

	public int GetMaxPlayerMonsterLevelFromRank(int rank) {
		// rank is 1-based: rank 1 reads growth row 0.
		return (int)GetGrowthData()[rank - 1].Obj["max_level"].Number;
	}

	public JSONArray GetGrowthData() {
		return staticData["growth"].Array;
	}

	/// <summary>
	/// Where the monster's image of that kind would be, named as in its bundle.
	/// </summary>
	public string GetMonsterImageFilePath(int monsterId, MonsterImageType type) {
		// Icon, and any other type without its own case, uses "icon".
		string suffix = "icon";
		switch (type) {
			case MonsterImageType.Ball: suffix = "ball"; break;
			case MonsterImageType.Dictionary: suffix = "dic"; break;
			case MonsterImageType.Gameplay: suffix = "gameplay"; break;
		}
		// D3 pads the id to three digits: monster 7 as Gameplay gives "Monsters/007-gameplay",
		// while 1234 stays four digits.
		return "Monsters/" + monsterId.ToString("D3") + "-" + suffix;
	}

	public Elements ParseElementFromString(string s) {
		// Case is ignored; a name that is not an Elements member makes Enum.Parse throw
		// ArgumentException.
		return (Elements)Enum.Parse(typeof(Elements), s, true);
	}

	public Races ParseRaceFromString(string s) {
		// Same as above, for Races.
		return (Races)Enum.Parse(typeof(Races), s, true);
	}
	#endregion /MONSTERS

	#region SKILLS AND SPRITES
	public JSONObject GetActiveSkill(int skillId) {
		// Throws KeyNotFoundException for an unknown skill id.
		return staticData["active_skills"].Array[activeSkillIdListIndex[skillId]].Obj;
	}

	public string GetActiveSkillInfoName(int skillId) {
		return GetActiveSkill(skillId)["info_name"].Str;
	}

	public string GetActiveSkillNameFromBoxId(int boxId) {
		// Goes from the box to its monster to the skill; an unknown box gives monster id 0, which
		// is then looked up in the monsters table.
		int skillId = (int)GetMonsterData(GetMonsterIdFromBoxId(boxId))["active_skill_id"].Number;
		return GetActiveSkill(skillId)["name_" + Constants.Language].Str;
	}

	public int GetActiveSkillCountdownFromBoxId(int boxId) {
		return (int)GetMonsterData(GetMonsterIdFromBoxId(boxId))["active_skill_countdown"].Number;
	}

	public string GetReactiveSkillNameFromBoxId(int boxId) {
		int attackId = (int)GetMonsterData(GetMonsterIdFromBoxId(boxId))["reactive_skill_id"].Number;
		return GetAttackData(attackId)["name_" + Constants.Language].Str;
	}

	public string GetReactiveSpriteNameFromBoxId(int boxId) {
		return GetReactiveSpriteNameFromMonsterId(GetMonsterIdFromBoxId(boxId));
	}

	/// <summary>
	/// One icon per bullet type of the reactive skill.
	/// </summary>
	public string GetReactiveSpriteNameFromMonsterId(int monsterId) {
		int attackId = (int)GetMonsterData(monsterId)["reactive_skill_id"].Number;
		// Example: a bullet_type of "LockOn" gives "texture_icon_reactive_lockon".
		return "texture_icon_reactive_" + GetAttackData(attackId)["bullet_type"].Str.ToLower();
	}

	public string GetShotTypeSpriteName(string shotType) {
		// Any launch_type containing "penetrate", in any case, gets the penetrate icon; every
		// other type gets the bounce icon.
		if (shotType.ToLower().Contains("penetrate")) {
			return "texture_icon_shot_penetrate";
		}
		return "texture_icon_shot_bounce";
	}

	public string GetShotTypeSpriteNameFromBoxId(int boxId) {
		return GetShotTypeSpriteName(GetMonsterData(GetMonsterIdFromBoxId(boxId))["launch_type"].Str);
	}

	public string GetRarityClassSpriteName(int rarity) {
		// Example: rarity 3 gives "texture_rarity_3".
		return "texture_rarity_" + rarity;
	}

	public string GetRarityItemSpriteName(int rarity) {
		// Eggs are named by rarity in the same way.
		return "texture_item_egg_" + rarity;
	}

	public string GetElementSpriteName(Elements e) {
		// Example: Elements.Fire gives "texture_icon_element_fire".
		return "texture_icon_element_" + e.ToString().ToLower();
	}

	public string GetShieldImageFilePath(ShieldCondition c) {
		// The lower-cased member name, placed under Shields/.
		return "Shields/texture_shield_" + c.ToString().ToLower();
	}

	public JSONObject GetAttackData(int attackId) {
		// Throws KeyNotFoundException for an unknown attack id; AttackInfoManager fills an
		// AttackInfo from this entry.
		return staticData["attacks"].Array[attackIdListIndex[attackId]].Obj;
	}
	#endregion /SKILLS AND SPRITES

	#region FUSION
	/// <summary>
	/// The box's level, exp and extras, with what it would give as a fusion material.
	/// </summary>
	public Dictionary<string, double> GetMonsterFusionBaseData(int boxId) {
		JSONObject allyBox = GetAllyBoxData(boxId);
		JSONObject monster = GetMonsterData((int)allyBox["monster_id"].Number);

		Dictionary<string, double> data = new Dictionary<string, double>();
		data["current_exp"] = allyBox["current_exp"].Number;
		data["current_level"] = allyBox["current_level"].Number;
		data["extra_hp"] = allyBox["extra_hp"].Number;
		data["extra_attack"] = allyBox["extra_attack"].Number;
		data["extra_speed"] = allyBox["extra_speed"].Number;
		data["extra_luck"] = allyBox["extra_luck"].Number;
		// What the box is worth as a material: fusion_exp multiplied by its current level.
		data["fusion_exp"] = monster["fusion_exp"].Number * allyBox["current_level"].Number;
		// This price is the box's sell price, not a fusion price.
		data["price"] = GetMonsterPriceFromBoxId(boxId);
		return data;
	}

	/// <summary>
	/// What one material gives to the base: fusion_exp for each material level (more for the same
	/// element), a price for each base level, and the material's extras (one more luck when it is
	/// the same monster).
	/// </summary>
	public Dictionary<string, double> GetMonsterFusionMaterialData(int baseBoxId, int materialBoxId) {
		JSONObject fusion = staticData["fusion"].Obj;
		JSONObject baseBox = GetAllyBoxData(baseBoxId);
		JSONObject materialBox = GetAllyBoxData(materialBoxId);
		JSONObject baseMonster = GetMonsterData((int)baseBox["monster_id"].Number);
		JSONObject materialMonster = GetMonsterData((int)materialBox["monster_id"].Number);

		// Example: a fusion_exp of 50 at level 4 gives 200, and a same_element_exp_multiplier of
		// 1.5 makes it 300.
		double fusionExp = materialMonster["fusion_exp"].Number * materialBox["current_level"].Number;
		if (baseMonster["element"].Str == materialMonster["element"].Str) {
			fusionExp *= fusion["same_element_exp_multiplier"].Number;
		}

		double extraLuck = materialBox["extra_luck"].Number;
		// Same monster means the same monster id, not only the same element.
		if ((int)baseMonster["id"].Number == (int)materialMonster["id"].Number) {
			extraLuck += fusion["same_monster_extra_luck"].Number;
		}

		Dictionary<string, double> data = new Dictionary<string, double>();
		// Floored, so a fractional multiplier never gives part of an exp point.
		data["fusion_exp"] = Math.Floor(fusionExp);
		// The cost follows the base's level, not the material's: base level 10 at 100 per level
		// costs 1000.
		data["price"] = fusion["price_per_base_level"].Number * baseBox["current_level"].Number;
		data["extra_hp"] = materialBox["extra_hp"].Number;
		data["extra_attack"] = materialBox["extra_attack"].Number;
		data["extra_speed"] = materialBox["extra_speed"].Number;
		data["extra_luck"] = extraLuck;
		return data;
	}

	/// <summary>
	/// The base box after the fusion: the exp added (its level follows the growth curve, up to the
	/// max level) and the extras added.
	/// </summary>
	public JSONValue GetFusionedMonsterData(int baseBoxId, int additionalExp, int extraHp, int extraAttack, double extraSpeed, int extraLuck) {
		// Works on a new JSONObject made from the base box's record.
		JSONObject fusioned = new JSONObject(GetAllyBoxData(baseBoxId));
		JSONObject monster = GetMonsterData((int)fusioned["monster_id"].Number);
		int rarity = (int)monster["rarity"].Number;
		int maxLevel = (int)monster["max_level"].Number;

		int exp = (int)fusioned["current_exp"].Number + additionalExp;
		int level = (int)fusioned["current_level"].Number;
		// Raises the level while the total exp reaches
		// MonsterGrowthCalculator.getTotalEXPToNextLevel for the current level and rarity, and
		// never past max_level.
		while (level < maxLevel && exp >= MonsterGrowthCalculator.getTotalEXPToNextLevel(level, rarity)) {
			level++;
		}

		// The exp is kept in full even at max level; it is not capped.
		fusioned["current_exp"] = exp;
		fusioned["current_level"] = level;
		fusioned["extra_hp"] = fusioned["extra_hp"].Number + extraHp;
		fusioned["extra_attack"] = fusioned["extra_attack"].Number + extraAttack;
		fusioned["extra_speed"] = fusioned["extra_speed"].Number + extraSpeed;
		fusioned["extra_luck"] = fusioned["extra_luck"].Number + extraLuck;
		return fusioned;
	}

	/// <summary>
	/// One draw over the fusion success odds, compared with their running total.
	/// </summary>
	public FusionSuccessType getFusionSuccessType() {
		JSONArray odds = staticData["fusion"].Obj["success_odds"].Array;
		float randomValue = UnityEngine.Random.Range(0f, 1f);
		float sumOdds = 0;
		// Defaults to the last entry, so a roll above the summed chances still picks one.
		int selected = odds.Length - 1;

		for (int i = 0; i < odds.Length; i++) {
			sumOdds += (float)odds[i].Obj["chances"].Number;
			// Example: chances of 0.7, 0.25 and 0.05 with a roll of 0.8. The running total 0.7
			// falls short and 0.95 reaches it, so entry 1 is chosen.
			if (randomValue <= sumOdds) {
				selected = i;
				break;
			}
		}
		// The type text must match a FusionSuccessType member exactly, because case is not ignored
		// here.
		return (FusionSuccessType)Enum.Parse(typeof(FusionSuccessType), odds[selected].Obj["type"].Str);
	}
	#endregion /FUSION

	#region EVOLUTION
	/// <summary>
	/// Null when the monster is in its final form.
	/// </summary>
	public MonsterEvolutionData GetMonsterEvolutionData(int boxId) {
		JSONObject monster = GetMonsterData(GetMonsterIdFromBoxId(boxId));
		int evolvesToId = (int)monster["evolves_to_id"].Number;
		// An evolves_to_id equal to Constants.defaultId marks a final form.
		if (evolvesToId == Constants.defaultId) {
			return null;
		}

		MonsterEvolutionData data = new MonsterEvolutionData();
		data.baseData = GetBoxGeneralMonsterData(boxId);
		// The evolved form is shown at level 1, as it will be after evolving.
		data.evolvedData = GetDictionaryGeneralMonsterData(evolvesToId);
		JSONArray items = monster["evolution_items"].Array;
		for (int i = 0; i < items.Length; i++) {
			// Each item entry gives the item id and the amount needed.
			data.evoItemData.Add(new IdAndAmountData((int)items[i].Obj["id"].Number, (int)items[i].Obj["amount"].Number));
		}
		data.evolvedMonsterIconName = GetMonsterImageFilePath(evolvesToId, MonsterImageType.Icon);
		return data;
	}

	/// <summary>
	/// The same box as its evolved monster, back at level 1 with no exp; extras stay.
	/// </summary>
	public JSONValue GetEvolvedMonster(int boxId) {
		JSONObject evolved = new JSONObject(GetAllyBoxData(boxId));
		// Only the monster id, level and exp change; the box keeps its id.
		evolved["monster_id"] = GetMonsterData((int)evolved["monster_id"].Number)["evolves_to_id"].Number;
		evolved["current_level"] = 1;
		evolved["current_exp"] = 0;
		return evolved;
	}

	public EvolutionItemData GetEvolutionItemData(int itemId) {
		// Throws KeyNotFoundException for an unknown item id.
		JSONObject item = GetEvolutionItem(itemId);

		EvolutionItemData data = new EvolutionItemData();
		data.id = itemId;
		data.atlasSpriteName = item["sprite_name"].Str;
		data.name = item["name_" + Constants.Language].Str;
		data.description = item["description_" + Constants.Language].Str;
		// An item without transmute_materials gets an empty list, and
		// CanEvolutionItemBeTransmuteFromOther reports false for it.
		JSONArray materials = item["transmute_materials"].Array;
		for (int i = 0; i < materials.Length; i++) {
			EvolutionItemTransmuteMaterial material = new EvolutionItemTransmuteMaterial();
			material.id = (int)materials[i].Obj["id"].Number;
			material.amount = (int)materials[i].Obj["amount"].Number;
			data.transmuteMaterials.Add(material);
		}
		return data;
	}

	private JSONObject GetEvolutionItem(int itemId) {
		return staticData["evolution_items"].Array[evolutionItemIdListIndex[itemId]].Obj;
	}

	public int GetEvolutionItemAmount(int itemId) {
		// The index is rebuilt on each call by scanning owned_evolution_items; an item never owned
		// counts as 0.
		Dictionary<int, int> listIndex = GetEvolutionItemIdListIndex();
		if (!listIndex.ContainsKey(itemId)) {
			return 0;
		}
		return (int)playerData["owned_evolution_items"].Array[listIndex[itemId]].Obj["amount"].Number;
	}

	/// <summary>
	/// Evolution item id -> position in owned_evolution_items.
	/// </summary>
	public Dictionary<int, int> GetEvolutionItemIdListIndex() {
		// Owned entries name the item in evolution_item_id; their own id belongs to the ownership
		// record.
		Dictionary<int, int> listIndex = new Dictionary<int, int>();
		JSONArray ownedItems = playerData["owned_evolution_items"].Array;
		for (int i = 0; i < ownedItems.Length; i++) {
			listIndex[(int)ownedItems[i].Obj["evolution_item_id"].Number] = i;
		}
		return listIndex;
	}

	public string GetEvolutionItemTextureName(int itemId) {
		return GetEvolutionItem(itemId)["texture_name"].Str;
	}

	public bool CanEvolutionItemBeTransmuteFromOther(int itemId) {
		// True when the item has any transmute materials at all, whether or not the player owns
		// them.
		return GetEvolutionItem(itemId)["transmute_materials"].Array.Length > 0;
	}

	public bool CanEvolutionItemBeTransmute(int itemId) {
		if (!CanEvolutionItemBeTransmuteFromOther(itemId)) {
			return false;
		}

		JSONArray materials = GetEvolutionItem(itemId)["transmute_materials"].Array;
		for (int i = 0; i < materials.Length; i++) {
			// Each material must be owned in at least its amount. Example: if 3 of item 5 are
			// needed and 2 are owned, the result is false.
			if (GetEvolutionItemAmount((int)materials[i].Obj["id"].Number) < (int)materials[i].Obj["amount"].Number) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The owned items after one transmute of itemId: its materials spent and one more of it. The
	/// held data is not changed; the server's answer replaces it.
	/// </summary>
	public JSONValue GetEvolutionItemTransmutated(int itemId) {
		JSONArray ownedItems = new JSONArray();
		JSONArray current = playerData["owned_evolution_items"].Array;
		for (int i = 0; i < current.Length; i++) {
			ownedItems.Add(new JSONObject(current[i].Obj));
		}

		JSONArray materials = GetEvolutionItem(itemId)["transmute_materials"].Array;
		for (int i = 0; i < materials.Length; i++) {
			// The amounts are negated, so spending a material is adding a negative amount.
			AddToOwnedEvolutionItem(ownedItems, (int)materials[i].Obj["id"].Number, -(int)materials[i].Obj["amount"].Number);
		}
		// The transmuted item gains 1, or gets a new owned record of 1 if the player has none.
		AddToOwnedEvolutionItem(ownedItems, itemId, 1);
		return ownedItems;
	}

	/// <summary>
	/// ids and amounts are parallel lists from BattleManager, with one amount for each id at the
	/// same position.
	/// </summary>
	public void AddEvolutionItemsAfterBattle(List<int> ids, List<int> amounts) {
		JSONArray ownedItems = playerData["owned_evolution_items"].Array;
		for (int i = 0; i < ids.Count; i++) {
			AddToOwnedEvolutionItem(ownedItems, ids[i], amounts[i]);
		}
		NotifyDataUpdated();
	}

	/// <summary>
	/// An item the player has no record of gets a new one (id -1 until the server gives it one).
	/// </summary>
	private void AddToOwnedEvolutionItem(JSONArray ownedItems, int itemId, int amount) {
		for (int i = 0; i < ownedItems.Length; i++) {
			// Matched on evolution_item_id; the first match takes the whole amount.
			if ((int)ownedItems[i].Obj["evolution_item_id"].Number == itemId) {
				ownedItems[i].Obj["amount"] = ownedItems[i].Obj["amount"].Number + amount;
				return;
			}
		}

		JSONObject ownedItem = new JSONObject();
		ownedItem["id"] = Constants.defaultId;
		ownedItem["amount"] = amount;
		ownedItem["player_id"] = GetPlayerId();
		ownedItem["evolution_item_id"] = itemId;
		ownedItems.Add(ownedItem);
	}
	#endregion /EVOLUTION

	#region AREAS, QUESTS AND EVENTS
	public JSONObject GetAreaData(int areaId) {
		// areaId is a position in the areas array, not an id.
		return staticData["areas"].Array[areaId].Obj;
	}

	public JSONObject GetQuestData(int areaId, int questId) {
		// questId is likewise a position in the area's quests; GetQuestId turns it into the
		// quest's id.
		return GetAreaData(areaId)["quests"].Array[questId].Obj;
	}

	public int GetQuestId(int areaId, int questIndex) {
		return (int)GetQuestData(areaId, questIndex)["id"].Number;
	}

	public JSONArray GetEventData() {
		return staticData["events"].Array;
	}

	public JSONObject GetEventData(int eventId, int questId) {
		// Events are read by their position in the events array, and quests by their position
		// within the event.
		return GetEventData()[eventId].Obj["quests"].Array[questId].Obj;
	}

	public int GetEventQuestId(int eventId, int questIndex) {
		return (int)GetEventData(eventId, questIndex)["id"].Number;
	}

	public int GetEventsCount() {
		int count = 0;
		// Counts the events whose end_time is still ahead; ended events stay in the table and keep
		// their positions.
		for (int i = 0; i < GetEventData().Length; i++) {
			if (IsEventActivated(i)) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// An event runs until its end_time.
	/// </summary>
	public bool IsEventActivated(int eventId) {
		// GetTimeDifferenceToNow is now minus end_time, which stays negative until the end time;
		// no start time is checked.
		return GetTimeDifferenceToNow(GetEventData()[eventId].Obj["end_time"].Str).TotalSeconds < 0;
	}

	/// <summary>
	/// Event clears are not kept in the player data; an event quest counts as completed once its
	/// collected rewards are saved locally.
	/// </summary>
	public bool IsEventQuestCompleted(int eventId, int questId) {
		return LocalSaveManager.Instance.eventQuestCollectedRewardDrops.ContainsKey(questId);
	}

	/// <summary>
	/// The stages_completed record of an area (its level is areaId + 1), or null.
	/// </summary>
	private JSONObject GetStageCompleted(int areaId) {
		JSONArray stages = playerData["stages_completed"].Array;
		for (int i = 0; i < stages.Length; i++) {
			// Stage records hold a 1-based level: area 0 is level 1.
			if ((int)stages[i].Obj["level"].Number == areaId + 1) {
				return stages[i].Obj;
			}
		}
		return null;
	}

	public bool IsQuestCompleted(int areaId, int questId) {
		JSONObject stage = GetStageCompleted(areaId);
		if (stage == null) {
			return false;
		}

		// quest_completed holds quest positions, as AddToCompletedQuest stores them.
		JSONArray questCompleted = stage["quest_completed"].Array;
		for (int i = 0; i < questCompleted.Length; i++) {
			if ((int)questCompleted[i].Number == questId) {
				return true;
			}
		}
		return false;
	}

	public int GetCompletedQuestCount(int areaId) {
		JSONObject stage = GetStageCompleted(areaId);
		if (stage == null) {
			return 0;
		}
		// Counts the entries, which AddToCompletedQuest keeps free of duplicates.
		return stage["quest_completed"].Array.Length;
	}

	/// <summary>
	/// The number of stages the player has reached: one record for each area played, plus the
	/// next area once an area is cleared.
	/// </summary>
	public int CompletedStagesCount() {
		return playerData["stages_completed"].Array.Length;
	}

	/// <summary>
	/// Records the quest as completed; clearing every quest of an area opens the next area.
	/// </summary>
	public void AddToCompletedQuest(int areaId, int questId) {
		JSONObject stage = GetStageCompleted(areaId);
		if (stage == null) {
			// The first win in an area creates its record.
			stage = AddStageCompleted(areaId);
		}

		// Winning the same quest again adds nothing.
		if (!IsQuestCompleted(areaId, questId)) {
			stage["quest_completed"].Array.Add(questId);
		}

		bool hasNextArea = areaId + 1 < staticData["areas"].Array.Length;
		// Example: area 0 has 3 quests; after the third distinct one is won, a record for level 2
		// is added and CompletedStagesCount goes from 1 to 2. The last area opens nothing, and a
		// next record that already exists is not added twice.
		if (hasNextArea && GetCompletedQuestCount(areaId) >= GetAreaData(areaId)["quests"].Array.Length && GetStageCompleted(areaId + 1) == null) {
			AddStageCompleted(areaId + 1);
		}
		NotifyDataUpdated();
	}

	private JSONObject AddStageCompleted(int areaId) {
		JSONObject stage = new JSONObject();
		// Constants.defaultId until the server assigns an id.
		stage["id"] = Constants.defaultId;
		stage["level"] = areaId + 1;
		stage["player_id"] = GetPlayerId();
		stage["quest_completed"] = new JSONArray();
		playerData["stages_completed"].Array.Add(stage);
		return stage;
	}

	/// <summary>
	/// Read by position through the two methods below.
	/// </summary>
	public JSONArray GetDescriptionBonusData() {
		return staticData["description_bonuses"].Array;
	}

	public bool IsDescriptionBonusActivated(int id) {
		return GetDescriptionBonusData()[id].Obj["is_activated"].Boolean;
	}

	public bool IsDescriptionBonusCorrectType(int id, string type) {
		return GetDescriptionBonusData()[id].Obj["type"].Str == type;
	}
	#endregion /AREAS, QUESTS AND EVENTS

	#region MISSIONS
	public JSONObject GetPlayerMissionData() {
		// Holds the mission id lists "activated", "completed" and "claimed".
		return playerData["mission"].Obj;
	}

	private JSONObject GetMission(int missionId) {
		// Looked up by mission id through missionIdListIndex; an unknown id throws
		// KeyNotFoundException.
		return staticData["missions"].Array[missionIdListIndex[missionId]].Obj;
	}

	public MissionData GetMissionData(int missionId) {
		JSONObject mission = GetMission(missionId);
		// Carries the localised name and description together with the reward's type, id and
		// amount.
		return new MissionData(missionId, mission["name_" + Constants.Language].Str, mission["description_" + Constants.Language].Str,
			mission["reward_type"].Str, (int)mission["reward_id"].Number, (int)mission["reward_amount"].Number);
	}

	public string GetMissionName(int missionId) {
		return GetMission(missionId)["name_" + Constants.Language].Str;
	}

	private bool IsMissionIn(string state, int missionId) {
		// A linear scan of one state list.
		JSONArray missionIds = GetPlayerMissionData()[state].Array;
		for (int i = 0; i < missionIds.Length; i++) {
			if ((int)missionIds[i].Number == missionId) {
				return true;
			}
		}
		return false;
	}

	public bool IsMissionActivated(int missionId) {
		return IsMissionIn("activated", missionId);
	}

	public bool IsMissionCompleted(int missionId) {
		return IsMissionIn("completed", missionId);
	}

	public bool IsMissionClaimed(int missionId) {
		return IsMissionIn("claimed", missionId);
	}

	/// <summary>
	/// New until the player has opened it once.
	/// </summary>
	public bool IsMissionNew(int missionId) {
		return !LocalSaveManager.Instance.IsMissionSeen(missionId);
	}

	/// <summary>
	/// Moves the mission id from one state list to another (added if it was in none).
	/// </summary>
	private void MoveMission(int missionId, string from, string to) {
		JSONObject mission = GetPlayerMissionData();
		// A new array of the other ids replaces the old list, so every occurrence of the id is
		// removed.
		JSONArray remaining = new JSONArray();
		JSONArray fromIds = mission[from].Array;
		for (int i = 0; i < fromIds.Length; i++) {
			if ((int)fromIds[i].Number != missionId) {
				remaining.Add(fromIds[i]);
			}
		}
		mission[from] = remaining;

		// The target list never gets a duplicate. Example: with activated [3, 5] and completed [],
		// moving 5 gives activated [3] and completed [5].
		if (!IsMissionIn(to, missionId)) {
			mission[to].Array.Add(missionId);
		}
	}

	/// <summary>
	/// A mission already completed or claimed stays as it is.
	/// </summary>
	public void AddCompletedMission(int missionId) {
		if (IsMissionCompleted(missionId) || IsMissionClaimed(missionId)) {
			return;
		}
		// MoveMission adds ids that are missing from the source list, so a mission that was never
		// activated is still added to completed.
		MoveMission(missionId, "activated", "completed");
		NotifyDataUpdated();
	}

	/// <summary>
	/// Completes the missions whose goal is this quest.
	/// </summary>
	public void UpdateMission(int areaId, int questId) {
		// Scans every mission, since more than one can share the same area and quest.
		JSONArray missions = staticData["missions"].Array;
		for (int i = 0; i < missions.Length; i++) {
			JSONObject mission = missions[i].Obj;
			// quest_index is compared with questId; both are positions within the area.
			if ((int)mission["area_id"].Number == areaId && (int)mission["quest_index"].Number == questId) {
				AddCompletedMission((int)mission["id"].Number);
			}
		}
	}

	/// <summary>
	/// Moves the mission from completed to claimed and returns the player's mission record.
	/// </summary>
	public JSONObject ClaimMission(int missionId) {
		MoveMission(missionId, "completed", "claimed");
		NotifyDataUpdated();
		// The returned object is the live mission record.
		return GetPlayerMissionData();
	}
	#endregion /MISSIONS

	#region FRIENDS, HELPERS AND MESSAGES
	private List<FriendData> GetFriendDataList(string key) {
		// friends and friend_requests share one entry shape.
		List<FriendData> friends = new List<FriendData>();
		JSONArray list = playerData[key].Array;
		for (int i = 0; i < list.Length; i++) {
			JSONObject friend = list[i].Obj;
			friends.Add(new FriendData((int)friend["id"].Number, friend["nickname"].Str, (int)friend["level"].Number,
				(int)friend["monster_id"].Number, (int)friend["monster_level"].Number, friend["login_time"].Str));
		}
		return friends;
	}

	public List<FriendData> GetFriendList() {
		return GetFriendDataList("friends");
	}

	public List<FriendData> GetFriendRequestList() {
		return GetFriendDataList("friend_requests");
	}

	/// <summary>
	/// Matched by player id.
	/// </summary>
	public bool IsFriend(int playerId) {
		JSONArray friends = playerData["friends"].Array;
		for (int i = 0; i < friends.Length; i++) {
			if ((int)friends[i].Obj["id"].Number == playerId) {
				return true;
			}
		}
		return false;
	}

	public bool IsFriendListFull() {
		// 50 or more friends counts as full.
		return playerData["friends"].Array.Length >= maxFriendCount;
	}

	/// <summary>
	/// Asks the server for the player with that id and answers a FriendData made from his
	/// nickname, level, login time and the leader of his first party.
	/// </summary>
	public IEnumerator FindPlayerId(int playerId, GenericDelegate<string> onFail, GenericDelegate<FriendData> onSuccess) {
		// Searching for one's own id fails at once, without a request.
		if (playerId == GetPlayerId()) {
			onFail(FriendSearchErrorFeedback.SelfAdding);
			yield break;
		}

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + playerId, null, headers);
		yield return dload;

		// WWW reports a failure only as text, so a 404 is detected by searching the error string;
		// any other error counts as a connection error.
		if (dload.error != null && dload.error != string.Empty) {
			Debug.Log("Player search failed: " + dload.error);
			if (dload.error.Contains("404")) {
				onFail(FriendSearchErrorFeedback.InvalidPlayerId);
			} else {
				onFail(FriendSearchErrorFeedback.ConnectionError);
			}
			yield break;
		}

		JSONObject player = JSONObject.Parse(dload.text);
		// An answer that has no id also counts as no such player.
		if (player == null || !player.ContainsKey("id")) {
			onFail(FriendSearchErrorFeedback.InvalidPlayerId);
			yield break;
		}

		// The leader is the first box of the first party.
		int leaderBoxId = (int)player["parties"].Array[0].Obj["monster_box_id"].Array[0].Number;
		JSONObject leader = null;
		JSONArray allyBoxes = player["ally_boxes"].Array;
		for (int i = 0; i < allyBoxes.Length; i++) {
			if ((int)allyBoxes[i].Obj["id"].Number == leaderBoxId) {
				leader = allyBoxes[i].Obj;
			}
		}

		int monsterId = (int)leader["monster_id"].Number;
		int monsterLevel = (int)leader["current_level"].Number;
		JSONObject monster = GetMonsterData(monsterId);
		int maxLevel = (int)monster["max_level"].Number;

		// The leader's stats are built the same way as in the HP, attack and speed helpers above,
		// but from the searched player's boxes rather than the held data.
		onSuccess(new FriendData((int)player["id"].Number, player["nickname"].Str, (int)player["level"].Number, monsterId, monsterLevel,
			MonsterGrowthCalculator.getImprovedBaseHP((int)monster["base_hp"].Number, (int)monster["max_hp"].Number, monsterLevel, maxLevel) + (int)leader["extra_hp"].Number,
			MonsterGrowthCalculator.getImprovedBaseATK((int)monster["base_attack"].Number, (int)monster["max_attack"].Number, monsterLevel, maxLevel) + (int)leader["extra_attack"].Number,
			MonsterGrowthCalculator.getImprovedBaseSPD((float)monster["base_speed"].Number, (float)monster["max_speed"].Number, monsterLevel, maxLevel) + (float)leader["extra_speed"].Number,
			(int)monster["luck"].Number + (int)leader["extra_luck"].Number,
			player["login_time"].Str,
			ParseElementFromString(monster["element"].Str)));
	}

	public JSONArray GetHelperData() {
		// The live array from the last UpdateHelperData, empty before any call.
		return helperData;
	}

	public List<Message> GetAllMessages() {
		// One Message per entry, in the server's order.
		List<Message> messages = new List<Message>();
		JSONArray list = playerData["messages"].Array;
		for (int i = 0; i < list.Length; i++) {
			JSONObject data = list[i].Obj;
			Message message = new Message();
			message.id = (int)data["id"].Number;
			message.title = data["title"].Str;
			message.body = data["body"].Str;
			message.reward_type = data["reward_type"].Str;
			message.reward_id = (int)data["reward_id"].Number;
			message.reward_amount = (int)data["reward_amount"].Number;
			message.is_claimed = data["is_claimed"].Boolean;
			message.has_reward = data["has_reward"].Boolean;
			messages.Add(message);
		}
		return messages;
	}
	#endregion /FRIENDS, HELPERS AND MESSAGES

	#region SUMMON
	public List<SummonUIViewData> GetSummonUIViewData() {
		List<SummonUIViewData> viewData = new List<SummonUIViewData>();
		JSONArray offers = staticData["summon_offers"].Array;
		for (int i = 0; i < offers.Length; i++) {
			JSONObject offer = offers[i].Obj;
			SummonUIViewData data = new SummonUIViewData();
			data.textureName = offer["texture_name"].Str;
			data.normalPrice = (int)offer["normal_price"].Number;
			data.currentPrice = (int)offer["current_price"].Number;
			data.summonDataType = offer["summon_data_type"].Str;
			// summon_type and payment_type must match the enum names exactly, because Enum.Parse
			// here does not ignore case.
			data.summonType = (SummonType)Enum.Parse(typeof(SummonType), offer["summon_type"].Str);
			data.paymentType = (SummonPaymentType)Enum.Parse(typeof(SummonPaymentType), offer["payment_type"].Str);
			data.isEventRunning = offer["is_event_running"].Boolean;
			data.startTimestamp = offer["start_time"].Str;
			data.endTimestamp = offer["end_time"].Str;
			viewData.Add(data);
		}
		return viewData;
	}

	/// <summary>
	/// A normal summon.
	/// </summary>
	public JSONObject GetSummonMonster() {
		return GetSummonMonster("normal");
	}

	/// <summary>
	/// Draws a monster of that summon type: first the event roll, then the odds tier whose running
	/// total of chances reaches the roll, then a monster of that tier. Answers the monster's data.
	/// </summary>
	public JSONObject GetSummonMonster(string key) {
		// Throws KeyNotFoundException for a summon type that is not in summon_data.
		JSONObject summon = staticData["summon_data"].Array[summonIndex[key]].Obj;

		JSONArray events = summon["events"].Array;
		// Only the first event entry is used. Example: with chances_for_event 0.1, a roll of 0.05
		// picks from that event's list.
		if (events.Length > 0 && UnityEngine.Random.Range(0f, 1f) <= (float)events[0].Obj["chances_for_event"].Number) {
			JSONArray eventList = events[0].Obj["list_monster_id"].Array;
			// The int overload of Random.Range excludes its maximum, so every list index can come
			// up and none past the end.
			return GetMonsterData((int)eventList[UnityEngine.Random.Range(0, eventList.Length)].Number);
		}

		JSONArray odds = summon["odds"].Array;
		float randomValue = UnityEngine.Random.Range(0f, 1f);
		float sumOdds = 0;
		// The last tier is the default, for a roll past the summed chances.
		int selectedOdd = odds.Length - 1;

		for (int i = 0; i < odds.Length; i++) {
			sumOdds += (float)odds[i].Obj["chances"].Number;
			if (randomValue <= sumOdds) {
				selectedOdd = i;
				break;
			}
		}

		// Each monster in the chosen tier is equally likely.
		JSONArray monsterIds = odds[selectedOdd].Obj["list_monster_id"].Array;
		return GetMonsterData((int)monsterIds[UnityEngine.Random.Range(0, monsterIds.Length)].Number);
	}

	/// <summary>
	/// The monster of the last box the server added: a box not known at the last UpdateBoxId, else
	/// the box with the highest id.
	/// </summary>
	public JSONObject GetServerAddedSummonMonster() {
		JSONArray allyBoxes = playerData["ally_boxes"].Array;
		JSONObject added = null;
		JSONObject highest = null;

		for (int i = 0; i < allyBoxes.Length; i++) {
			JSONObject allyBox = allyBoxes[i].Obj;
			int boxId = (int)allyBox["id"].Number;
			// A box id missing from the index arrived after the last UpdateBoxId; if there are
			// several, the last one in the list wins.
			if (!boxIdListIndex.ContainsKey(boxId)) {
				added = allyBox;
			}
			// Kept as the fallback for when every box was already known.
			if (highest == null || boxId > (int)highest["id"].Number) {
				highest = allyBox;
			}
		}

		// For the first case to apply, this has to run after the new player data arrives and
		// before UpdateBoxId runs for it.
		if (added == null) {
			added = highest;
		}
		return GetMonsterData((int)added["monster_id"].Number);
	}
	#endregion /SUMMON

	#region TIPS
	public JSONObject GetTipData() {
		JSONArray tips = staticData["tips"].Array;
		// Each tip is equally likely.
		return tips[UnityEngine.Random.Range(0, tips.Length)].Obj;
	}
	#endregion /TIPS

	#region TIME
	public string GetFormattedTimeStamp() {
		// Uses the device's local time.
		return GetFormattedTimeStamp(DateTime.Now);
	}

	public string GetFormattedTimeStamp(DateTime t) {
		// Invariant culture keeps the digits the same whatever the device's locale.
		return t.ToString(timeStampFormat, CultureInfo.InvariantCulture);
	}

	public DateTime ParseFormattedTimeStamp(string s) {
		// Throws FormatException for any string that is not in this exact format.
		return DateTime.ParseExact(s, timeStampFormat, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Now minus the time stamp: positive for a time in the past.
	/// </summary>
	public TimeSpan GetTimeDifferenceToNow(string timeStamp) {
		return DateTime.Now - ParseFormattedTimeStamp(timeStamp);
	}

	/// <summary>
	/// The time stamp minus the server's time (the device clock): positive until it comes.
	/// </summary>
	public TimeSpan GetTimeDifferenceToServerTime(string timeStamp) {
		// Negative once the stamp has passed.
		return ParseFormattedTimeStamp(timeStamp) - DateTime.Now;
	}

	/// <summary>
	/// Time from the server's time (the device clock) to the time stamp.
	/// </summary>
	public TimeSpan GetServerTimeDifferenceTo(string timeStamp) {
		return ParseFormattedTimeStamp(timeStamp) - DateTime.Now;
	}

	public bool NeedToRefreshTimeStampStatus() {
		return needToRefreshTimeStamp;
	}

	/// <summary>
	/// Callers set this; the class only stores it.
	/// </summary>
	public void UpdateNeedToRefreshTimeStampStatus(bool b) {
		needToRefreshTimeStamp = b;
	}
	#endregion /TIME
}

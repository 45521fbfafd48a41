/*
 * Keeps the player's local progress and preferences in memory and mirrors each change to ES2 save
 * keys built from SaveDataTags.saveFileName plus a per-item tag. On Awake the single kept instance
 * checks for a first-run marker. If the marker is absent, InitializedData writes defaults for
 * every key; if present, LoadData reads them back, filling in keys that may be missing. Public
 * mutators update an in-memory list, dictionary or flag and then save that whole collection under
 * its key, and several also ask NotificationCounterManager to refresh. Per-quest reward drops are
 * held as JSON objects and stored as strings, while the rate/like battle counters live only in
 * memory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class LocalSaveManager : MonoBehaviour {

	/// <summary>
	/// Written on first run. LoadData compares the stored value with this and calls UpdateData only
	/// when the stored value is smaller.
	/// </summary>
	private const float localDataVersion = 0.01f;

	/// <summary>
	/// Set by the first Awake. Later instances remove themselves, so callers always reach the kept
	/// one through this field.
	/// </summary>
	public static LocalSaveManager Instance;

	/// <summary>
	/// Only the first-run marker is written and checked with these encrypted settings; every other
	/// key in this class goes through the default ES2 settings.
	/// </summary>
	private ES2Settings es2Settings;

	private bool _isFullTutorial;
	/// <summary>
	/// True when Awake found no first-run marker, or after ResetData. The flag itself is never
	/// saved.
	/// </summary>
	private bool _isFirstTimeRun;

	public System.Action AudioStatusChanged;

	private bool _isMutedBGM;
	private bool _isMutedSFX;

	public List<int> seenMissionIds = new List<int>();			// This are supposed to be Mission read ids;

	public List<int> seenNotificationIds = new List<int>();

	public List<int> tutorialCompleted = new List<int>();

	/// <summary>
	/// InitializedData seeds this with area 0, so a freshly initialized save reports one visible
	/// area.
	/// </summary>
	public List<int> visibleAreas = new List<int>();
	private List<int> seenMonsterIds = new List<int>();

	/// <summary>
	/// Maps a message id to the formatted time it was first looked up. It is filled lazily by
	/// GetMessageTimeStamp and SaveMessageTimeStamp.
	/// </summary>
	public Dictionary<int, string> messageTimeStamps = new Dictionary<int, string>();
	public List<int> messageLocked = new List<int>();
	public List<int> messageRead = new List<int>();

	public List<int> allyBoxIdLock = new List<int>();
	public List<int> allyDictionaryIds = new List<int>();

	public string firstLoadTime = string.Empty;

	/// <summary>
	/// Held in memory only and starts true each session. Callers read it through NeedToUpdateHelper
	/// and flip it through ChangeNeedToUpdateHelperStatus.
	/// </summary>
	private bool needToUpdateHelper = true;

	public string lastShowRateUs = string.Empty;
	public string lastShowLikeUs = string.Empty;
	public bool hasSeenNotification;
	public bool hasRateUs;
	public bool hasFacebookMagicStoneClaimed;
	/// <summary>
	/// Battle counters for the rate/like prompts. None of them is saved, so they restart at these
	/// values every session. increasedBattleCount cycles from 0 up to rateBattleCount, and
	/// currCount is compared with maxCount.
	/// </summary>
	private int increasedBattleCount;
	private int likeBattleCount = 2;
	private int rateBattleCount = 4;
	private int maxCount = 2;
	private int currCount;
	private int savedBattleCount;

	/// <summary>
	/// Maps a quest id to a JSON object with "monster_ids" and "evolution_item_ids" number arrays.
	/// It is saved through ES2 as a Dictionary&lt;int, string&gt; of each object's ToString() and
	/// parsed back in LoadNormalAndEventQuestCollectedReward.
	/// </summary>
	public Dictionary<int, JSONObject> normalQuestCollectedRewardDrops = new Dictionary<int, JSONObject>();
	public Dictionary<int, JSONObject> eventQuestCollectedRewardDrops = new Dictionary<int, JSONObject>();

    /// <summary>
    /// Defaults to 0 and is written only through SaveLastVisitedArea, InitializedData and
    /// ResetData.
    /// </summary>
    public int lastVisitedArea {
        get;
        private set;
    }

    public int seenEventsCount {
        get;
        private set;
    }



    void Awake() {
        // DontDestroyOnLoad
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else {
            // A duplicate destroys only this component and returns before any save data is
            // touched, so the kept instance's state is not overwritten.
            Destroy(this);
            return;
        }

        // ES2
        es2Settings = new ES2Settings("data.sts?tag=settings");
        es2Settings.encrypt = true;
        es2Settings.encryptionPassword = "ENCRYPTION_PASSWORD";

        // Have we saved before?
        if (!ES2.Exists(SaveDataTags.saveFileName + SaveDataTags.firstTimeRun, es2Settings)) {
			// The marker is checked with es2Settings, the same settings InitializedData writes it
			// with.
			_isFirstTimeRun = true;

			// On first run this needs DBManager.Instance to be set already, because
			// InitializedData stamps firstLoadTime and the rate/like times through it.
			InitializedData();
		}
		else {
			_isFirstTimeRun = false;

			LoadData();
		}
	}

	/// <summary>
	/// Converts every quest entry to its JSON text and overwrites the whole stored dictionary. The
	/// public overload and InitializedData call this.
	/// </summary>
	private void SaveNormalQuestCollectedReward() {
		Dictionary<int, string> dropsAsJson = new Dictionary<int, string>();

		foreach (KeyValuePair<int, JSONObject> kvp in normalQuestCollectedRewardDrops)
		{
			dropsAsJson.Add(kvp.Key, kvp.Value.ToString());
		}

		ES2.Save(dropsAsJson, SaveDataTags.saveFileName + SaveDataTags.normalQuestCollectedRewardDrops);
	}

	/// <summary>
	/// Merges newly obtained ids into the quest's stored drops and saves. The argument lists are
	/// changed: ids already stored are removed from them before the rest are appended. Example:
	/// stored monster_ids [3,5] and obtainedMonsterId [5,7] leave [7] in the argument and give
	/// [3,5,7] in storage.
	/// </summary>
	public void SaveNormalQuestCollectedReward(int questId, List<int> obtainedMonsterId, List<int> obtainedEvolutionItemId)
	{
		if(normalQuestCollectedRewardDrops.ContainsKey(questId))
		{
			// Works on a copy of the stored object and puts the merged copy back afterward.
			JSONObject newData = new JSONObject(normalQuestCollectedRewardDrops[questId]);

			int i = 0;
			int length = 0;

			if(obtainedMonsterId.Count > 0)
			{
				// The length is taken before any append, so the scan covers only ids that were
				// stored before this call.
				length = newData["monster_ids"].Array.Length;
				for(i = 0; i < length; i++)
				{
					if(obtainedMonsterId.Contains((int)newData["monster_ids"].Array[i].Number))
					{
						obtainedMonsterId.Remove((int)newData["monster_ids"].Array[i].Number);
					}
				}
				for(i = 0; i < obtainedMonsterId.Count; i++)
				{
					newData["monster_ids"].Array.Add(new JSONValue(obtainedMonsterId[i]));
				}
			}

			if(obtainedEvolutionItemId.Count > 0)
			{
				length = newData["evolution_item_ids"].Array.Length;
				for(i = 0; i < length; i++)
				{
					if(obtainedEvolutionItemId.Contains((int)newData["evolution_item_ids"].Array[i].Number))
					{
						obtainedEvolutionItemId.Remove((int)newData["evolution_item_ids"].Array[i].Number);
					}
				}

				i = 0;
				for(i = 0; i < obtainedEvolutionItemId.Count; i++)
				{
					newData["evolution_item_ids"].Array.Add(new JSONValue(obtainedEvolutionItemId[i]));
				}
			}

			normalQuestCollectedRewardDrops[questId] = new JSONObject(newData);
		}
		else
		{
			// For a quest's first drops, both arrays are created even when empty, so the getters
			// find both keys.
			JSONObject newData = new JSONObject();

			newData.Add("monster_ids", new JSONValue(new JSONArray()));
			newData.Add("evolution_item_ids", new JSONValue(new JSONArray()));

			for (int i = 0; i < obtainedMonsterId.Count; i++)
			{
				newData["monster_ids"].Array.Add(new JSONValue(obtainedMonsterId[i]));
			}

			for (int i = 0; i < obtainedEvolutionItemId.Count; i++)
			{
				newData["evolution_item_ids"].Array.Add(new JSONValue(obtainedEvolutionItemId[i]));
			}

			normalQuestCollectedRewardDrops.Add(questId, newData);
		}

		// The whole dictionary is persisted after every merge.
		SaveNormalQuestCollectedReward();
	}

	/// <summary>
	/// Works like the normal-quest variant, but for eventQuestCollectedRewardDrops and its own key.
	/// </summary>
	private void SaveEventQuestCollectedReward() 
	{
		Dictionary<int, string> dropsAsJson = new Dictionary<int, string>();

		foreach (KeyValuePair<int, JSONObject> kvp in eventQuestCollectedRewardDrops)
		{
			dropsAsJson.Add(kvp.Key, kvp.Value.ToString());
		}

		ES2.Save(dropsAsJson, SaveDataTags.saveFileName + SaveDataTags.eventQuestCollectedRewardDrops);
	}

	/// <summary>
	/// Applies the same merge rules as the normal-quest overload to event quests. The argument
	/// lists are changed the same way.
	/// </summary>
	public void SaveEventQuestCollectedReward(int questId, List<int> obtainedMonsterId, List<int> obtainedEvolutionItemId)
	{
		if(eventQuestCollectedRewardDrops.ContainsKey(questId))
		{
			JSONObject newData = new JSONObject(eventQuestCollectedRewardDrops[questId]);

			int i = 0;
			int length = 0;

			if(obtainedMonsterId.Count > 0)
			{
				length = newData["monster_ids"].Array.Length;
				for(i = 0; i < length; i++)
				{
					if(obtainedMonsterId.Contains((int)newData["monster_ids"].Array[i].Number))
					{
						obtainedMonsterId.Remove((int)newData["monster_ids"].Array[i].Number);
					}
				}
				for(i = 0; i < obtainedMonsterId.Count; i++)
				{
					newData["monster_ids"].Array.Add(new JSONValue(obtainedMonsterId[i]));
				}
			}

			if(obtainedEvolutionItemId.Count > 0)
			{
				length = newData["evolution_item_ids"].Array.Length;
				for(i = 0; i < length; i++)
				{
					if(obtainedEvolutionItemId.Contains((int)newData["evolution_item_ids"].Array[i].Number))
					{
						obtainedEvolutionItemId.Remove((int)newData["evolution_item_ids"].Array[i].Number);
					}
				}

				i = 0;
				for(i = 0; i < obtainedEvolutionItemId.Count; i++)
				{
					newData["evolution_item_ids"].Array.Add(new JSONValue(obtainedEvolutionItemId[i]));
				}
			}

			eventQuestCollectedRewardDrops[questId] = new JSONObject(newData);
		}
		else
		{
			JSONObject newData = new JSONObject();

			newData.Add("monster_ids", new JSONValue(new JSONArray()));
			newData.Add("evolution_item_ids", new JSONValue(new JSONArray()));

			for (int i = 0; i < obtainedMonsterId.Count; i++)
			{
				newData["monster_ids"].Array.Add(new JSONValue(obtainedMonsterId[i]));
			}

			for (int i = 0; i < obtainedEvolutionItemId.Count; i++)
			{
				newData["evolution_item_ids"].Array.Add(new JSONValue(obtainedEvolutionItemId[i]));
			}

			eventQuestCollectedRewardDrops.Add(questId, newData);
		}

		SaveEventQuestCollectedReward();
	}

	/// <summary>
	/// Writes a default value for every tracked key, plus the first-run marker. Awake calls this on
	/// first run, and ResetData calls it after clearing the collections, so these defaults are what
	/// gets stored.
	/// </summary>
	void InitializedData() {
		// This is the marker Awake tests, and it is the only key saved with es2Settings.
		ES2.Save<int>(1, SaveDataTags.saveFileName + SaveDataTags.firstTimeRun, es2Settings);
		ES2.Save<float>(localDataVersion, SaveDataTags.saveFileName + SaveDataTags.localDataVersion);
		ES2.Save<int>(tutorialCompleted, SaveDataTags.saveFileName + SaveDataTags.tutorialCompleted);
		ES2.Save<int>(seenMissionIds, SaveDataTags.saveFileName + SaveDataTags.seenMissions);
		ES2.Save<int>(seenNotificationIds, SaveDataTags.saveFileName + SaveDataTags.seenNotificationIds);

		// ResetData clears the list before calling here, so afterward the list holds a single 0
		// rather than a duplicate.
		visibleAreas.Add(0);
		ES2.Save(visibleAreas, SaveDataTags.saveFileName + SaveDataTags.visibleAreas);

		ES2.Save(lastVisitedArea, SaveDataTags.saveFileName + SaveDataTags.lastVisitedArea);
		ES2.Save(seenMonsterIds, SaveDataTags.saveFileName + SaveDataTags.seenMonsterIds);
		ES2.Save(seenEventsCount, SaveDataTags.saveFileName + SaveDataTags.seenEventsCount);
		ES2.Save(tutorialCompleted, SaveDataTags.saveFileName + SaveDataTags.tutorialCompleted);

        ES2.Save(_isMutedBGM, SaveDataTags.saveFileName + SaveDataTags.isMutedBGM);
        ES2.Save(_isMutedSFX, SaveDataTags.saveFileName + SaveDataTags.isMutedSFX);

		ES2.Save(messageTimeStamps, SaveDataTags.saveFileName + SaveDataTags.messageTimeStamp);
		ES2.Save(messageRead, SaveDataTags.saveFileName + SaveDataTags.messageRead);

		ES2.Save(_isFullTutorial, SaveDataTags.saveFileName + SaveDataTags.isFullTutorial);

		ES2.Save(allyBoxIdLock, SaveDataTags.saveFileName + SaveDataTags.allyBoxIdLock);
		ES2.Save(allyDictionaryIds, SaveDataTags.saveFileName + SaveDataTags.allyDictionaryIds);

		// DBManager.Instance must exist at this point.
		firstLoadTime = DBManager.Instance.GetFormattedTimeStamp();
		ES2.Save(firstLoadTime, SaveDataTags.saveFileName + SaveDataTags.firstLoadTime);

		// The last-shown time is set one day before now rather than to now, so it already reads as
		// a day old.
		lastShowRateUs = DBManager.Instance.GetFormattedTimeStamp(DateTime.Now.AddDays(-1));
		ES2.Save(lastShowRateUs, SaveDataTags.saveFileName+SaveDataTags.lastShowRateUs);
		ES2.Save<bool>(hasRateUs, SaveDataTags.saveFileName + SaveDataTags.hasRateUs);

		lastShowLikeUs = DBManager.Instance.GetFormattedTimeStamp(DateTime.Now.AddDays(-1));
		ES2.Save(lastShowLikeUs, SaveDataTags.saveFileName+SaveDataTags.lastShowLikeUs);
		ES2.Save<bool>(hasFacebookMagicStoneClaimed, SaveDataTags.saveFileName+SaveDataTags.hasFacebookMagicStone);

		// Writes the reward dictionaries, which are empty on first run and after ResetData, so the
		// loader finds both keys.
		SaveNormalQuestCollectedReward();
		SaveEventQuestCollectedReward();
	}

	/// <summary>
	/// Rebuilds both reward dictionaries by parsing each stored JSON string. A dictionary is
	/// replaced only when its key exists; otherwise the in-memory one is kept.
	/// </summary>
	private void LoadNormalAndEventQuestCollectedReward()
	{
		Dictionary<int, string> dropsAsJson = new Dictionary<int, string>();

		if(ES2.Exists(SaveDataTags.saveFileName+SaveDataTags.normalQuestCollectedRewardDrops))
		{
			normalQuestCollectedRewardDrops = new Dictionary<int, JSONObject>();
			dropsAsJson = ES2.LoadDictionary<int, string>(SaveDataTags.saveFileName+SaveDataTags.normalQuestCollectedRewardDrops);

			foreach(KeyValuePair<int, string> kvp in dropsAsJson)
			{
				normalQuestCollectedRewardDrops.Add(kvp.Key, JSONObject.Parse(kvp.Value));
			}
		}

		if(ES2.Exists(SaveDataTags.saveFileName+SaveDataTags.eventQuestCollectedRewardDrops))
		{
			eventQuestCollectedRewardDrops = new Dictionary<int, JSONObject>();
			dropsAsJson = ES2.LoadDictionary<int, string>(SaveDataTags.saveFileName+SaveDataTags.eventQuestCollectedRewardDrops);

			foreach(KeyValuePair<int, string> kvp in dropsAsJson)
			{
				eventQuestCollectedRewardDrops.Add(kvp.Key, JSONObject.Parse(kvp.Value));
			}
		}
	}

	/// <summary>
	/// Reads every key back into memory. Keys that InitializedData writes are mostly loaded
	/// directly. Keys that may be absent are guarded with ES2.Exists, and for the timestamps they
	/// are created and saved on the spot.
	/// </summary>
	void LoadData() {
		float savedLocalDataVersion = ES2.Load<float>(SaveDataTags.saveFileName + SaveDataTags.localDataVersion);
		// UpdateData runs only when the stored version is below the constant, for example a stored
		// 0 against 0.01.
		if(savedLocalDataVersion < localDataVersion) {
			UpdateData(savedLocalDataVersion);
		}

		seenMissionIds = ES2.LoadList<int>(SaveDataTags.saveFileName + SaveDataTags.seenMissions);

		if(ES2.Exists(SaveDataTags.saveFileName + SaveDataTags.seenNotificationIds)) {
			seenNotificationIds = ES2.LoadList<int>(SaveDataTags.saveFileName + SaveDataTags.seenNotificationIds);
		}

		tutorialCompleted = ES2.LoadList<int>(SaveDataTags.saveFileName + SaveDataTags.tutorialCompleted);

		visibleAreas = ES2.LoadList<int>(SaveDataTags.saveFileName + SaveDataTags.visibleAreas);
		lastVisitedArea = ES2.Load<int>(SaveDataTags.saveFileName + SaveDataTags.lastVisitedArea);

		seenMonsterIds = ES2.LoadList<int>(SaveDataTags.saveFileName + SaveDataTags.seenMonsterIds);
		seenEventsCount = ES2.Load<int>(SaveDataTags.saveFileName + SaveDataTags.seenEventsCount);

		_isMutedBGM = ES2.Load<bool>(SaveDataTags.saveFileName + SaveDataTags.isMutedBGM);
		_isMutedSFX = ES2.Load<bool>(SaveDataTags.saveFileName + SaveDataTags.isMutedSFX);

		if(ES2.Exists(SaveDataTags.saveFileName + SaveDataTags.messageTimeStamp)) {
			messageTimeStamps = ES2.LoadDictionary<int, string>(SaveDataTags.saveFileName + SaveDataTags.messageTimeStamp);
		}
			
		messageRead = ES2.LoadList<int>(SaveDataTags.saveFileName + SaveDataTags.messageRead);
		// The lock list may be missing because InitializedData does not write this key; only
		// UpdateMessageLocked and ResetData do.
		if(ES2.Exists(SaveDataTags.saveFileName + SaveDataTags.messageLock)) {
			messageLocked = ES2.LoadList<int>(SaveDataTags.saveFileName + SaveDataTags.messageLock);
		}

		_isFullTutorial = ES2.Load<bool>(SaveDataTags.saveFileName + SaveDataTags.isFullTutorial);

		allyBoxIdLock = ES2.LoadList<int>(SaveDataTags.saveFileName + SaveDataTags.allyBoxIdLock);

		if(ES2.Exists(SaveDataTags.saveFileName + SaveDataTags.allyDictionaryIds)) {
			allyDictionaryIds = ES2.LoadList<int>(SaveDataTags.saveFileName + SaveDataTags.allyDictionaryIds);
		}

		// A missing first-load time is filled with the current time and saved, so later loads read
		// the same value back.
		if(ES2.Exists(SaveDataTags.saveFileName + SaveDataTags.firstLoadTime)) {
			firstLoadTime = ES2.Load<string>(SaveDataTags.saveFileName + SaveDataTags.firstLoadTime);
		}else {
			firstLoadTime = DBManager.Instance.GetFormattedTimeStamp();
			ES2.Save(firstLoadTime, SaveDataTags.saveFileName + SaveDataTags.firstLoadTime);
		}

		if(ES2.Exists(SaveDataTags.saveFileName + SaveDataTags.lastShowRateUs)) {
			lastShowRateUs = ES2.Load<string>(SaveDataTags.saveFileName + SaveDataTags.lastShowRateUs);
			// hasRateUs is read only when the rate time exists. Otherwise the current flag is
			// saved alongside the new default time.
			hasRateUs = ES2.Load<bool>(SaveDataTags.saveFileName + SaveDataTags.hasRateUs);			
		}else {
			lastShowRateUs = DBManager.Instance.GetFormattedTimeStamp(DateTime.Now.AddDays(-1));
			ES2.Save(lastShowRateUs, SaveDataTags.saveFileName+SaveDataTags.lastShowRateUs);
			ES2.Save<bool>(hasRateUs, SaveDataTags.saveFileName + SaveDataTags.hasRateUs);
		}

		if(ES2.Exists(SaveDataTags.saveFileName + SaveDataTags.lastShowLikeUs)) {
			lastShowLikeUs = ES2.Load<string>(SaveDataTags.saveFileName + SaveDataTags.lastShowLikeUs);		
		}else {
			lastShowLikeUs = DBManager.Instance.GetFormattedTimeStamp(DateTime.Now.AddDays(-1));
			ES2.Save(lastShowLikeUs, SaveDataTags.saveFileName+SaveDataTags.lastShowLikeUs);			
		}

		if(ES2.Exists(SaveDataTags.saveFileName + SaveDataTags.hasFacebookMagicStone)) {
			hasFacebookMagicStoneClaimed = ES2.Load<bool>(SaveDataTags.saveFileName + SaveDataTags.hasFacebookMagicStone);
		}

		LoadNormalAndEventQuestCollectedReward();
    }

    void UpdateData(float savedLocalDataVersion) {
		ES2.Save<float>(LocalSaveManager.localDataVersion, "data.sts?tag=yjlaf312");
	}

	#region SETTINGS
	/// <summary>
	/// Not persisted; it reflects what Awake found or what ResetData set.
	/// </summary>
	public bool IsFirstTimeRun {
		get { return _isFirstTimeRun; }
	}

	/// <summary>
	/// Each assignment saves immediately, so every set is one ES2 write.
	/// </summary>
	public bool IsMutedBGM {
		get { return _isMutedBGM; }
		set { 
			_isMutedBGM = value;
			ES2.Save<bool>(_isMutedBGM, SaveDataTags.saveFileName + SaveDataTags.isMutedBGM);
		}
	}

	public bool IsMutedSFX {
		get { return _isMutedSFX; }
		set { 
			_isMutedSFX = value;
			ES2.Save<bool>(_isMutedSFX, SaveDataTags.saveFileName + SaveDataTags.isMutedSFX);
		}
	}
	#endregion /SETTINGS

	#region MISSIONS
	/// <summary>
	/// Ids already seen return early, so repeat calls neither save nor refresh the notification
	/// counter.
	/// </summary>
	public void SaveSeenMission(int missionId) {
		if(seenMissionIds.Contains(missionId)) {
			return;
		}

		seenMissionIds.Add(missionId);
		ES2.Save<int>(seenMissionIds, SaveDataTags.saveFileName + SaveDataTags.seenMissions);

		NotificationCounterManager.Instance.UpdateNow();
	}

	//check if is in the list
	public bool IsMissionSeen(int missionId) {
		if(seenMissionIds.Contains(missionId)) {
			return true;
		}

		return false;
	}
	#endregion /MISSIONS

	#region TUTORIAL
	/// <summary>
	/// A completed id is stored only once; repeats return without saving.
	/// </summary>
	public void UpdateTutorialCompletion(int id) {
        if (tutorialCompleted.Contains(id))
        {
            return;
        }

        tutorialCompleted.Add(id);
		ES2.Save(tutorialCompleted, SaveDataTags.saveFileName + SaveDataTags.tutorialCompleted);
	}
	#endregion /TUTORIAL

	#region MAP AREAS
	/// <summary>
	/// A new area saves the list and refreshes the notification counter, while known areas return
	/// early.
	/// </summary>
	public void SaveVisibleArea(int areaId) {
		if(visibleAreas.Contains(areaId)) {
			return;
		}

		visibleAreas.Add(areaId);
		ES2.Save(visibleAreas, SaveDataTags.saveFileName + SaveDataTags.visibleAreas);

	    NotificationCounterManager.Instance.UpdateNow();
	}

	public bool IsAreaVisible(int areaId) {
        return visibleAreas.Contains(areaId);
	}

	public int VisibleAreasCount() {
		return visibleAreas.Count;
	}

	/// <summary>
	/// Overwrites and saves on every call, even when the id is unchanged.
	/// </summary>
	public void SaveLastVisitedArea(int areaId) {
		lastVisitedArea = areaId;
		ES2.Save(lastVisitedArea, SaveDataTags.saveFileName + SaveDataTags.lastVisitedArea);
	}
	#endregion /MAP AREAS

	#region EVENTS
	public void SaveSeenEventsCount(int count) {
		seenEventsCount = count;
		ES2.Save(seenEventsCount, SaveDataTags.saveFileName + SaveDataTags.seenEventsCount);
	}
	#endregion /EVENTS

	#region ALLIES
	/// <summary>
	/// Returns the live list, not a copy, so changes made by the caller are written on the next
	/// save of this key.
	/// </summary>
	public List<int> GetSeenMonsterIds() {
		return seenMonsterIds;
	}

	public bool IsMonsterSeen(int id) {
		return seenMonsterIds.Contains(id);
	}

	/// <summary>
	/// Unlike the other Save methods here, this one writes and refreshes the counter even when the
	/// id was already present.
	/// </summary>
	public void SaveSeenMonsterId(int id) {
		if(!seenMonsterIds.Contains(id)) {
			seenMonsterIds.Add(id);
		}
		ES2.Save(seenMonsterIds, SaveDataTags.saveFileName + SaveDataTags.seenMonsterIds);

		NotificationCounterManager.Instance.UpdateNow();
	}

	/// <summary>
	/// The player id is kept only in storage, not in a field.
	/// </summary>
	public void SavePlayerId(int id) {
		ES2.Save(id, SaveDataTags.saveFileName + SaveDataTags.playerId);
	}

	/// <summary>
	/// Falls back to Constants.defaultId when no id has been saved.
	/// </summary>
	public int GetPlayerId() {
		if(!ES2.Exists(SaveDataTags.saveFileName + SaveDataTags.playerId)) {
			return Constants.defaultId;
		}

		return ES2.Load<int>(SaveDataTags.saveFileName + SaveDataTags.playerId);
	}
	#endregion /ALLIES

	#region MESSAGES
	public bool IsMessageRead(int id) {
		return messageRead.Contains(id);
	}

	public void SaveReadMessage(int id) {
		if(messageRead.Contains(id)) {
			return;
		}

		messageRead.Add(id);
		ES2.Save(messageRead, SaveDataTags.saveFileName + SaveDataTags.messageRead);

		NotificationCounterManager.Instance.UpdateNow();
	}

	public void RemoveMessageRead(int id) {
		messageRead.Remove(id);
	}

	public bool IsMessageLocked(int id) {
		return messageLocked.Contains(id);
	}

	/// <summary>
	/// Toggles the id: a locked id becomes unlocked and vice versa. The whole list is then saved.
	/// </summary>
	public void UpdateMessageLocked(int id) {
		if(messageLocked.Contains(id)) {
			messageLocked.Remove(id);
		}else {
			messageLocked.Add(id);
		}

		ES2.Save(messageLocked, SaveDataTags.saveFileName + SaveDataTags.messageLock);
	}

	/// <summary>
	/// On first lookup the current time is recorded through SaveMessageTimeStamp, so later calls
	/// return that stored stamp.
	/// </summary>
	public string GetMessageTimeStamp(int id) {
		if(!messageTimeStamps.ContainsKey(id)) {
			SaveMessageTimeStamp(id);
			return DBManager.Instance.GetFormattedTimeStamp();
		}

		return messageTimeStamps[id];
	}

	public void SaveMessageTimeStamp(int id) {
		if(messageTimeStamps.ContainsKey(id)) {
			return;
		}

		messageTimeStamps.Add(id, DBManager.Instance.GetFormattedTimeStamp());
		ES2.Save(messageTimeStamps, SaveDataTags.saveFileName + SaveDataTags.messageTimeStamp);
	}
	#endregion /MESSAGES

	#region LOGIN TUTORIAL
	public bool isFullTutorial {
		get { return _isFullTutorial; }
		set { 
			_isFullTutorial = value;
			ES2.Save(_isFullTutorial, SaveDataTags.saveFileName + SaveDataTags.isFullTutorial); 
		}
	}
	#endregion /LOGIN TUTORIAL

	#region MANUAL CLEANUP
	/// <summary>
	/// Drops seen ids that DBManager no longer lists among all ally ids. Walking backward keeps
	/// RemoveAt from shifting entries not yet checked. The counter is refreshed before the save.
	/// </summary>
	public void CleanUpMonsterIds() {
		List<int> availableIds = DBManager.Instance.GetAllAllyIds();

		for(int i = seenMonsterIds.Count - 1; i >= 0; i--) {
			if(!availableIds.Contains(seenMonsterIds[i])) {
				seenMonsterIds.RemoveAt(i);
			}
		}

		NotificationCounterManager.Instance.UpdateNow();
		ES2.Save(seenMonsterIds, SaveDataTags.saveFileName + SaveDataTags.seenMonsterIds);
	}
	#endregion /MANUAL CLEANUP

	#region ALLY BOXES
	/// <summary>
	/// Removes the box from the locked list; a box that is not locked returns without saving.
	/// </summary>
	public void UnlockAllyBox(int boxId) {
		if(!allyBoxIdLock.Contains(boxId)) {
			return;
		}

		allyBoxIdLock.Remove(boxId);
		ES2.Save(allyBoxIdLock, SaveDataTags.saveFileName + SaveDataTags.allyBoxIdLock);
	}

	public void LockAllyBox(int boxId) {
		if(allyBoxIdLock.Contains(boxId)) {
			return;
		}

		allyBoxIdLock.Add(boxId);
		ES2.Save(allyBoxIdLock, SaveDataTags.saveFileName + SaveDataTags.allyBoxIdLock);
	}

	public bool IsAllyBoxLocked(int boxId) {
		return allyBoxIdLock.Contains(boxId);
	}

	/// <summary>
	/// Records a monster as discovered once; repeats return without saving.
	/// </summary>
	public void SaveAllyDictionaryId(int monsterId) {
		if(allyDictionaryIds.Contains(monsterId)) {
			return;
		}

		allyDictionaryIds.Add(monsterId);
		ES2.Save(allyDictionaryIds, SaveDataTags.saveFileName + SaveDataTags.allyDictionaryIds);
	}

	public bool IsMonsterIdDiscovered(int monsterId) {
		return allyDictionaryIds.Contains(monsterId);
	}
	#endregion /ALLY BOXES

	#region NOTIFICATIONS
	/// <summary>
	/// Filters the given ids to those not yet seen, keeping their order and any repeats. An empty
	/// input gives an empty list.
	/// </summary>
	public List<int> GetUnseenNotificationIds(List<int> newNotifications) {
		List<int> unseenIds = new List<int>();

		for(int i = 0; i < newNotifications.Count; i++) {
			if(!seenNotificationIds.Contains(newNotifications[i])) {
				unseenIds.Add(newNotifications[i]);
			}
		}

		return unseenIds;
	}

	public void SaveSeenNotificationId(int id) {
		if(seenNotificationIds.Contains(id)) {
			return;
		}

		seenNotificationIds.Add(id);
		ES2.Save(seenNotificationIds, SaveDataTags.saveFileName + SaveDataTags.seenNotificationIds);
	}

	/// <summary>
	/// Adds each new id, then saves once at the end, even when nothing was added.
	/// </summary>
	public void SaveSeenNotificationIds(List<int> ids) {
		for(int i = 0; i < ids.Count; i++) {
			if(seenNotificationIds.Contains(ids[i])) {
				continue;
			}

			seenNotificationIds.Add(ids[i]);
		}
		ES2.Save(seenNotificationIds, SaveDataTags.saveFileName + SaveDataTags.seenNotificationIds);
	}
	#endregion /NOTIFICATIONS

	#region NETWORKING
	public bool NeedToUpdateHelper() {
		return needToUpdateHelper;
	}

	public void ChangeNeedToUpdateHelperStatus(bool status) {
		needToUpdateHelper = status;
	}
	#endregion /NETWORKING

	#region OCCASIONALLY RATE US AND LIKE US
	public string GetFirstLoadTime() {
		return firstLoadTime;
	}

	public bool HasBeenRated() {
		return hasRateUs;
	}

	public string GetLastShowRateUsTimeStamp() {
		return lastShowRateUs;
	}

	public string GetLastShowLikeUsTimeStamp() {
		return lastShowLikeUs;
	}

	public void PlayerRated() {
		hasRateUs = true;
		ES2.Save(hasRateUs, SaveDataTags.saveFileName + SaveDataTags.hasRateUs);
	}

	public void UpdateLastShowRateUsTimeStamp() {
		lastShowRateUs = DBManager.Instance.GetFormattedTimeStamp();
		ES2.Save(lastShowRateUs, SaveDataTags.saveFileName+SaveDataTags.lastShowRateUs);
	}

	public void UpdateLastShowLikeUsTimeStamp() {
		lastShowLikeUs = DBManager.Instance.GetFormattedTimeStamp();
		ES2.Save(lastShowLikeUs, SaveDataTags.saveFileName+SaveDataTags.lastShowLikeUs);
	}

	public bool HasFacebookMagicStoneClaimed() {
		return hasFacebookMagicStoneClaimed;
	}

	public void ClaimFacebookMagicStone() {
		hasFacebookMagicStoneClaimed = true;
		ES2.Save(hasFacebookMagicStoneClaimed, SaveDataTags.saveFileName+SaveDataTags.hasFacebookMagicStone);
	}

	/// <summary>
	/// This count is only compared by IsSavedEqualMax.
	/// </summary>
	public void IncreasedTotalBattleCount() {
		savedBattleCount ++;
	}

	/// <summary>
	/// Counts up to rateBattleCount, and the call after reaching it resets to 0 instead of
	/// incrementing. With rateBattleCount 4, successive calls from 0 give 1, 2, 3, 4, 0, 1.
	/// </summary>
	public void IncreasedBattleCount() {
		if(increasedBattleCount == rateBattleCount) {
			increasedBattleCount = 0;

			return;
		}

		increasedBattleCount++;
	}

	/// <summary>
	/// Returns "like" when the count equals likeBattleCount (2) and "rate" when it equals
	/// rateBattleCount (4), otherwise null. Once currCount reaches maxCount, it returns null
	/// whatever the count.
	/// </summary>
	public string CheckBattleCount() {
		if(currCount == maxCount) {
			return null;
		}else if(increasedBattleCount == likeBattleCount) {
			Debug.Log("LIKE");
			return "like";
		}else if(increasedBattleCount == rateBattleCount) {
			Debug.Log("RATE");
			return "rate";
		}else {
			return null;
		}
	}

	public bool IsLikeAndRate() {
		if(hasFacebookMagicStoneClaimed && hasRateUs)
			return true;

		return false;
	}

	/// <summary>
	/// Stops advancing the counter once both the Facebook reward and the rating are recorded.
	/// </summary>
	public void LikeAndRateComplex() {
		if(hasFacebookMagicStoneClaimed && hasRateUs) {
			return;
		}

		IncreasedBattleCount();
	}

	public bool IsMaxCount() {
		if(currCount == maxCount) {
			return true;
		}

		return false;
	}

	public bool IsSavedEqualMax() {
		if(savedBattleCount == maxCount) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Restarts the battle cycle and adds one to currCount, which CheckBattleCount and IsMaxCount
	/// compare with maxCount (2).
	/// </summary>
	public void ResetIncreasedBattleCount() {
		increasedBattleCount = 0;
		currCount ++;
	}

	/// <summary>
	/// Setting currCount to 0 lets CheckBattleCount return prompts again.
	/// </summary>
	public void ResetBattleCount() {
		Debug.Log("Reset currrent count.");

		currCount = 0;
	}
	#endregion /OCCASIONALLY RATE US AND LIKE US

	/// <summary>
	/// Copies the stored monster ids for an event quest into a new list, and an unknown quest gives
	/// an empty list. Each JSON number is cast to int, so any fraction is truncated.
	/// </summary>
	public List<int> GetEventQuestCollectedRewardDropMonsters(int questId)
	{
		List<int> drops = new List<int>();

		if(!eventQuestCollectedRewardDrops.ContainsKey(questId))
		{
			return drops;
		}

		int length = eventQuestCollectedRewardDrops[questId]["monster_ids"].Array.Length;

		for (int i = 0; i < length; i++)
		{
			drops.Add((int)eventQuestCollectedRewardDrops[questId]["monster_ids"].Array[i].Number);
		}

		return drops;
	}

	/// <summary>
	/// Same as the monster getter, but reads the quest's "evolution_item_ids" array.
	/// </summary>
	public List<int> GetEventQuestCollectedRewardDropEvolutionItems(int questId)
	{
		List<int> drops = new List<int>();

		if(!eventQuestCollectedRewardDrops.ContainsKey(questId))
		{
			return drops;
		}

		int length = eventQuestCollectedRewardDrops[questId]["evolution_item_ids"].Array.Length;

		for (int i = 0; i < length; i++)
		{
			drops.Add((int)eventQuestCollectedRewardDrops[questId]["evolution_item_ids"].Array[i].Number);
		}

		return drops;
	}

	/// <summary>
	/// Same lookup as the event-quest getter, against normalQuestCollectedRewardDrops.
	/// </summary>
	public List<int> GetNormalQuestCollectedRewardDropMonsters(int questId)
	{
		List<int> drops = new List<int>();

		if(!normalQuestCollectedRewardDrops.ContainsKey(questId))
		{
			return drops;
		}

		int length = normalQuestCollectedRewardDrops[questId]["monster_ids"].Array.Length;

		for (int i = 0; i < length; i++)
		{
			drops.Add((int)normalQuestCollectedRewardDrops[questId]["monster_ids"].Array[i].Number);
		}

		return drops;
	}

	/// <summary>
	/// Same as the normal-quest monster getter, but reads "evolution_item_ids".
	/// </summary>
	public List<int> GetNormalQuestCollectedRewardDropEvolutionItems(int questId)
	{
		List<int> drops = new List<int>();

		if(!normalQuestCollectedRewardDrops.ContainsKey(questId))
		{
			return drops;
		}

		int length = normalQuestCollectedRewardDrops[questId]["evolution_item_ids"].Array.Length;

		for (int i = 0; i < length; i++)
		{
			drops.Add((int)normalQuestCollectedRewardDrops[questId]["evolution_item_ids"].Array[i].Number);
		}

		return drops;
	}

	/// <summary>
	/// Clears the in-memory state, rewrites defaults through InitializedData and reads them back
	/// with LoadData. The message-lock list and the player id are saved here explicitly because
	/// InitializedData does not write those keys.
	/// </summary>
	public void ResetData() {
		seenMissionIds.Clear();
		seenNotificationIds.Clear();
		tutorialCompleted.Clear();
		visibleAreas.Clear();
		seenMonsterIds.Clear();
		allyDictionaryIds.Clear();

		lastVisitedArea = 0;
		seenEventsCount = 0;

		_isFullTutorial = false;
		// Marks the session as a first run again, as on a fresh install.
		_isFirstTimeRun = true;

		_isMutedBGM = false;
		_isMutedSFX = false;

		SavePlayerId(Constants.defaultId);

		messageTimeStamps.Clear();
		messageRead.Clear();
		messageLocked.Clear();
		ES2.Save(messageLocked, SaveDataTags.saveFileName + SaveDataTags.messageLock);
		allyBoxIdLock.Clear();
		normalQuestCollectedRewardDrops.Clear();
		eventQuestCollectedRewardDrops.Clear();

		InitializedData();
		LoadData();
	}
}

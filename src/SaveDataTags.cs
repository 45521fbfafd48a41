/// <summary>
/// Easy Save identifiers are saveFileName + tag, e.g. "data.sts?tag=seenMissions".
/// </summary>
public static class SaveDataTags
{
	/// <summary>
	/// The tags below hold only the part after this prefix, so none of them names a saved entry
	/// without saveFileName in front.
	/// </summary>
	public const string saveFileName = "data.sts?tag=";

	// The same identifier as LocalSaveManager's settings ("data.sts?tag=settings").
	public const string firstTimeRun = "settings";
	// The same identifier that LocalSaveManager.UpdateData writes ("data.sts?tag=yjlaf312").
	public const string localDataVersion = "yjlaf312";

	/// <summary>
	/// Renaming any tag string changes its identifier, so data saved under the old name is no
	/// longer read.
	/// </summary>
	public const string tutorialCompleted = "tutorialCompleted";
	public const string seenMissions = "seenMissions";
	public const string seenNotificationIds = "seenNotificationIds";
	public const string visibleAreas = "visibleAreas";
	public const string lastVisitedArea = "lastVisitedArea";
	public const string seenMonsterIds = "seenMonsterIds";
	public const string seenEventsCount = "seenEventsCount";
	/// <summary>
	/// BGM and SFX each have their own mute tag, so either one is saved without the other.
	/// </summary>
	public const string isMutedBGM = "isMutedBGM";
	public const string isMutedSFX = "isMutedSFX";
	public const string messageTimeStamp = "messageTimeStamp";
	public const string messageRead = "messageRead";
	public const string messageLock = "messageLock";
	public const string isFullTutorial = "isFullTutorial";
	public const string allyBoxIdLock = "allyBoxIdLock";
	public const string allyDictionaryIds = "allyDictionaryIds";
	public const string firstLoadTime = "firstLoadTime";
	public const string lastShowRateUs = "lastShowRateUs";
	public const string hasRateUs = "hasRateUs";
	public const string lastShowLikeUs = "lastShowLikeUs";
	public const string hasFacebookMagicStone = "hasFacebookMagicStone";
	public const string playerId = "playerId";
	/// <summary>
	/// Normal and event quests keep their collected drops under separate identifiers, so neither
	/// list overwrites the other.
	/// </summary>
	public const string normalQuestCollectedRewardDrops = "normalQuestCollectedRewardDrops";
	public const string eventQuestCollectedRewardDrops = "eventQuestCollectedRewardDrops";
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the menu badge counts: new monsters not yet seen in the box, unread messages and events
/// not yet seen on the map. Recomputed whenever the local save records something as seen.
/// </summary>
public class NotificationCounterManager : MonoBehaviour {

	public static NotificationCounterManager Instance;

	public int unseenMonstersCount;
	public int unreadMessagesCount;
	public int unseenEventsCount;

	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void UpdateNow() {
		// Nothing to count before the player data has arrived.
		if (!DBManager.Instance.GetPlayerData().ContainsKey("ally_boxes")) {
			return;
		}

		unseenMonstersCount = 0;
		List<int> allyIds = DBManager.Instance.GetAllAllyIds();
		for (int i = 0; i < allyIds.Count; i++) {
			if (!LocalSaveManager.Instance.IsMonsterSeen(allyIds[i])) {
				unseenMonstersCount++;
			}
		}

		unreadMessagesCount = 0;
		List<Message> messages = DBManager.Instance.GetAllMessages();
		for (int i = 0; i < messages.Count; i++) {
			if (!LocalSaveManager.Instance.IsMessageRead(messages[i].id)) {
				unreadMessagesCount++;
			}
		}

		unseenEventsCount = Mathf.Max(0, DBManager.Instance.GetEventsCount() - LocalSaveManager.Instance.seenEventsCount);
	}
}

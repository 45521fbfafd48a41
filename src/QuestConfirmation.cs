/*
 * Shows the quest confirmation window: the quest's name and stamina cost, the player's parties in
 * a centered scroll list, and the chosen helper monster. Whichever party panel the list settles on
 * becomes MapManager.partyId. Monster info views replace this window and the top and bottom UI,
 * and the MonsterInfoHidden callback, when subscribed, restores them and unsubscribes itself.
 * Deactivate blocks input, hides the background and turns the window off half a second later.
 */
using Boomlagoon.JSON;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestConfirmation : MonoBehaviour {
	public static QuestConfirmation Instance;
	
	public List<QuestPartyInstance> partyInstances;	
	public UILabel levelNameLabel;
	public UILabel levelSpNeededLabel;
	
	public UILabel partyIndexLabel;
	public List<UITexture> partyMonstersTexture;
	public List<UILabel> partyMonstersLevel;
	public UILabel leaderLuck;

	public UITexture helperMonsterTexture;
	public UILabel helperMonsterLevel;
	public UILabel helperMonsterLuck;
		
	public GameObject backgroundGO;
	public GameObject monsterInfoBackgroundGO;	
	public UICenterOnChild centerOnChild;
	
	public int currentParty;
	public UIScrollView scrollView;

	private int helperMonsterId;
	private int helperMonsterLvl;
	void Awake()
	{
		if(Instance != null) {
			Destroy(this);
		}
		else {
			Instance = this;
		}
	}
	
	void Start () {
		SetPartyUi();
		StartCoroutine(ResetScrollView());
	}	
	
	IEnumerator DelayDeactivate()
	{
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
		SceneManager.Instance.EnableAllInput();
	}
		
	void OnEnable()
	{	
		backgroundGO.SetActive(true);
		// Subscribed on enable and removed in OnDisable, so the handler is attached only while the
		// window is active.
		centerOnChild.onFinished += OnCenterComplete;
		// The stored party is applied at once, so MapManager holds a party id before any
		// recentering finishes.
		MapManager.Instance.partyId = currentParty;
		UpdateQuestLabels();
		StartCoroutine(ResetScrollView());
	}
	
	IEnumerator ResetScrollView()
	{
		yield return null;
		centerOnChild.Recenter();
	}
	
	void OnDisable()
	{
		centerOnChild.onFinished -= OnCenterComplete;
	}
	
	void OnCenterComplete()
	{
		// The centered panel's name ends with the party index after the prefix. For example,
		// Gui_panel_party2 gives party 2, which UpdateParty shows as 3; any other suffix makes
		// int.Parse throw.
		currentParty = int.Parse(centerOnChild.centeredObject.name.Replace("Gui_panel_party",string.Empty));
		UpdateParty();
	}
	
	void UpdateQuestLabels()
	{
		JSONObject data;
		// Event quests read one quest record by event and quest id, while normal quests index the
		// area's quests array with questId.
		if(MapManager.Instance.isEvent)
		{
			data = DBManager.Instance.GetEventData(MapManager.Instance.eventId,MapManager.Instance.questId);
			levelNameLabel.text = data["name_" + Constants.Language].Str;
			levelSpNeededLabel.text = Localization.Get("GENERIC_STAMINA_ABBREVIATE") + " :" + data["cost"].Number;
			
		}
		else
		{
			data = DBManager.Instance.GetAreaData(MapManager.Instance.areaId);
			levelNameLabel.text = data["quests"].Array[MapManager.Instance.questId].Obj["name_" + Constants.Language].Str;
			levelSpNeededLabel.text = Localization.Get("GENERIC_STAMINA_ABBREVIATE") + " :" + data["quests"].Array[MapManager.Instance.questId].Obj["cost"].Number;
		}
	}
	
	void UpdateParty()
	{
		partyIndexLabel.text = (currentParty + 1).ToString();
		MapManager.Instance.partyId = currentParty;
	}
	
	void SetPartyUi()
	{
		JSONObject playerData = DBManager.Instance.GetPlayerData();

		for (int i = 0; i < partyInstances.Count; i++) {
			// Party i in the player data fills panel i, so the data must hold at least as many
			// parties as there are panels.
			partyInstances[i].SetUi(playerData["parties"].Array[i].Obj);
		}
	}
	
	void MonsterInfoHidden()
	{
		MainController.Instance.ShowTopUiPart();
		MainController.Instance.ShowBottomUiPart();
		monsterInfoBackgroundGO.SetActive(false);
		gameObject.SetActive(true);
		UIMonsterInfoHelper.Instance.MonsterInfoHidden -= MonsterInfoHidden;
	}
	
	public void SetMonstersUi(int helperIndex)
	{		
		JSONObject playerData = DBManager.Instance.GetPlayerData();
		JSONObject helperData = DBManager.Instance.GetHelperData()[helperIndex].Obj;

		for (int i = 0; i < partyInstances.Count; i++) {
			partyInstances[i].SetUi(playerData["parties"].Array[i].Obj);
		}

		JSONObject monsterData;
		// A helper with monster_id 0 is changed to 1 in the helper data itself, and the reads
		// below use that value.
		if((int)helperData["monster_id"].Number == 0)
		{
			helperData["monster_id"] = new JSONValue(1);
		}
		monsterData = DBManager.Instance.GetMonsterData((int)helperData["monster_id"].Number);
		
		helperMonsterTexture.mainTexture = AssetBundleManager.Instance.GetMonsterIcon((int)helperData["monster_id"].Number);
		// The level label and the info screen both use the helper's "monster_level"; FriendHelperData
		// is filled only when the battle starts.
		helperMonsterLevel.text = Localization.Get("LEVEL_ABBREVIATE") + " " + (int)helperData["monster_level"].Number;
		// Shown luck is the monster's base luck plus the helper's extra_luck; for example, 5 and 2
		// give 7.
		helperMonsterLuck.text = ((int)monsterData["luck"].Number + (int)helperData["extra_luck"].Number).ToString();
		
		helperMonsterId = (int)helperData["monster_id"].Number;
		helperMonsterLvl = (int)helperData["monster_level"].Number;
	}
	
	public void Deactivate()
	{
		SceneManager.Instance.DisableAllInput();
		backgroundGO.SetActive(false);
		// Input stays disabled until DelayDeactivate turns the window off 0.5 seconds later and
		// re-enables it.
		StartCoroutine(DelayDeactivate());
	}
	
	public void ShowHelperMonsterInfo()
	{
		UIMonsterInfoHelper.Instance.UpdateUiAndShowHelper(helperMonsterId,helperMonsterLvl);
		MainController.Instance.HideBottomUiPart();
		MainController.Instance.HideTopUiPart();
		UIMonsterInfoHelper.Instance.MonsterInfoHidden += MonsterInfoHidden;
		gameObject.SetActive(false);
		monsterInfoBackgroundGO.SetActive(true);
	}

	public void ShowMonsterInfo(int boxId, bool setMonsterInfoHiddenCallback) {
		UIMonsterInfoHelper.Instance.UpdateUiAndShow(boxId, false);
		MainController.Instance.HideBottomUiPart();
		MainController.Instance.HideTopUiPart();
		gameObject.SetActive(false);
		monsterInfoBackgroundGO.SetActive(true);
		// The window comes back when the info view closes only if the caller passes true;
		// otherwise it stays off.
		if(setMonsterInfoHiddenCallback)
		{
			UIMonsterInfoHelper.Instance.MonsterInfoHidden += MonsterInfoHidden;
		}
	}
}

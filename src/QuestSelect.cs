/*
 * Builds the quest list for MapManager's current area. Each enable creates one button per listed
 * quest from the completed or new prefab, and each disable destroys them. Selecting a quest tells
 * MapManager. Deactivate then blocks input, switches to helper selection right away and turns this
 * window off half a second later.
 */
using Boomlagoon.JSON;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestSelect : MonoBehaviour {
	float delayToDeactivate = 0.5f;
	
	public QuestButton completedQuestButton;
	public QuestButton newQuestButton;
	public UIGrid grid;
	public UILabel AreaNameLabel;
	public UIScrollView scrollView;
	List<GameObject> buttons = new List<GameObject>();
	public GameObject backgroundGO;

	private QuestButton questButton;	
	/// <summary>
	/// Created once in Awake and reused by every DelayDeactivate.
	/// </summary>
	WaitForSeconds wfs;
	
	bool isGoToHelper;
	
	void Awake()
	{
		wfs = new WaitForSeconds(delayToDeactivate);
	}
	
	void OnEnable()
	{
		backgroundGO.SetActive(true);
		InitQuestButtons();
		
		grid.Reposition();
		StartCoroutine(ScrollViewReposition());
		
		int areaId = MapManager.Instance.areaId;

		JSONObject areaData = DBManager.Instance.GetAreaData(areaId);
		string areaName = areaData["name_" + Constants.Language].Str;

		AreaNameLabel.text = areaName;
	}
	
	IEnumerator ScrollViewReposition()
	{
		yield return null;		
		scrollView.ResetPosition();
	}
	
	void InitQuestButtons()
	{
		JSONObject data = DBManager.Instance.GetAreaData(MapManager.Instance.areaId);
		// With sorting off the grid does not order rows by name; the loop below adds them from the
		// highest quest index down.
		grid.sorted = false;
		int areaId = MapManager.Instance.areaId;
		bool questCompleted = false;
		
		// Starts at the completed-quest count, capped at the last quest, and counts down to 0. For
		// example, with 2 of 5 quests completed it adds quests 2, 1 and 0, and with all 5
		// completed it adds 4 down to 0.
		for (int i =  Mathf.Min(DBManager.Instance.GetCompletedQuestCount(areaId),data["quests"].Array.Length-1); i >= 0 ; i --) {
			// Each quest picks its prefab from its own completed flag, not from its position in
			// the loop.
			questCompleted = DBManager.Instance.IsQuestCompleted(MapManager.Instance.areaId,i);
			if(questCompleted)
			{
				AddCompletedQuestScrollItem(i, data["quests"].Array[i].Obj["name_" + Constants.Language].Str, (int)data["quests"].Array[i].Obj["cost"].Number, data["quests"].Array[i].Obj["reward"].Obj);
			}
			else
			{
				AddNewQuestScrollItem(i, data["quests"].Array[i].Obj["name_" + Constants.Language].Str, (int)data["quests"].Array[i].Obj["cost"].Number, data["quests"].Array[i].Obj["reward"].Obj);
			}			
		}		
	}
	
	void OnDisable()
	{
		for (int i = 0; i < buttons.Count; i++) {
			Destroy(buttons[i].gameObject);
		}
		buttons.Clear();
	}
	
	IEnumerator DelayDeactivate()
	{
		// When going to helper selection, the switch and the background change happen at once;
		// only re-enabling input and deactivating wait.
		if(isGoToHelper)
		{
			isGoToHelper = false;
			MoveToHelperSelect();
			backgroundGO.SetActive(false);
		}
		
		yield return wfs;
		SceneManager.Instance.EnableAllInput();
		gameObject.SetActive(false);
	}
	
	public void AddNewQuestScrollItem(int questId, string questName, int spNeeded, JSONObject rewardData) {				
		questButton = Instantiate(newQuestButton) as QuestButton;
		buttons.Add(questButton.gameObject);
		questButton.questSelect = this;
		questButton.SetupUi(questId,questName,spNeeded, rewardData);		
		// Rows are named by two-digit quest id, for example 07.
		questButton.gameObject.name = questId.ToString("D2");
		questButton.transform.parent = grid.transform;
		questButton.transform.localScale = Vector3.one;
				
		questButton.gameObject.SetActive(true);		
	}
	
	public void AddCompletedQuestScrollItem(int questId, string questName, int spNeeded, JSONObject rewardData) {		
		questButton = Instantiate(completedQuestButton) as QuestButton;
		buttons.Add(questButton.gameObject);
		questButton.transform.parent = grid.transform;
		questButton.questSelect = this;
		questButton.SetupUi(questId,questName,spNeeded, rewardData);		
		questButton.gameObject.name = questId.ToString("D2");
		questButton.transform.localScale = Vector3.one;		
		questButton.gameObject.SetActive(true);				
	}
	
	public void QuestSelected(int questId)
	{
		MapManager.Instance.QuestClicked(questId);
		isGoToHelper = true;
		Deactivate();
	}
	
	public void MoveToHelperSelect()
	{
		Debug.Log("SSS");
		MapManager.Instance.GoToHelperSelection();
	}
	
	public void Deactivate()
	{
		SceneManager.Instance.DisableAllInput();
		StartCoroutine(DelayDeactivate());
	}
	
	public bool HasSufficientSP(int questId)
	{
		// True when current stamina is at least the quest's cost, so an equal amount passes.
		return DBManager.Instance.GetStaminaAmount() >= DBManager.Instance.GetStaminaCost(MapManager.Instance.areaId,questId);
	}
}

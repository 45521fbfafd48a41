/*
 * Lists the player's friends from DBManager and runs deletion through a shared confirmation panel.
 * Awake keeps one static Instance, which rows use to open monster info and start deletion.
 * DeleteButtonPressed fills the panel and remembers the row index, and DeleteRequest sends that
 * friend's id through NetworkManager. FriendListUpdated stores the reply and rebuilds the rows a
 * frame later. While monster info is open, this object and the top and bottom UI are hidden; a
 * one-shot MonsterInfoHidden handler restores them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FriendListManager : MonoBehaviour {
	
	public static FriendListManager Instance;
	
	public UIGrid grid;
	public UIScrollView scrollView;
	public FriendListInfo baseInstance;
	List<FriendListInfo> infoInstances;
	
	List<FriendData> friendListData;

	[SerializeField] WindowTransitionHandler windowNoFriends;

	public Gui_startTransition mainViewTransition;
	public Gui_startTransition titleViewTransition;

	public FriendConfirmationPanelInfo confirmPanelInfo;
	int selectedID = -1;

	void Awake () {
		if (Instance != null)
		{
			// Only this component is destroyed; the duplicate's GameObject stays in the scene.
			Destroy(this);
			return;
		}
		
		Instance = this;
	}

	void Start () {
		infoInstances = new List<FriendListInfo>();
		
		DeleteInstances();
		
		GetFriendListData();
		GenerateList();
	}
	
	void DeleteInstances (){
		// Clear existing instances
		for (int i = 0; i < infoInstances.Count; i++) {
			Destroy(infoInstances[i].gameObject);
		}
		infoInstances.Clear();
	}

	void GetFriendListData(){
		friendListData = DBManager.Instance.GetFriendList();

		if( friendListData.Count == 0 )
			windowNoFriends.TransitionIn();
	}
	
	IEnumerator RepositionScrollView(){
		// Waits one frame so the scroll view resets against the grid's new layout.
		yield return null;
		scrollView.ResetPosition();
	}
	
	
	void MonsterInfoHidden(){
		MainController.Instance.ShowTopUiPart();
		MainController.Instance.ShowBottomUiPart();
		
		this.gameObject.SetActive(true);
		
		// Unsubscribing inside the handler makes it run once per ShowMonsterInfo call.
		UIMonsterInfoHelper.Instance.MonsterInfoHidden -= MonsterInfoHidden;
	}
	
	public void GenerateList(){
		Debug.Log("Friends list count " + friendListData.Count.ToString());
		
		var tempDateTime = new System.DateTime();
		
		for (int i = 0; i < friendListData.Count; i++) {
			infoInstances.Add(Instantiate(baseInstance) as FriendListInfo);
			infoInstances[i].transform.parent = grid.transform;
			infoInstances[i].transform.localScale = Vector3.one;
			infoInstances[i].gameObject.SetActive(true);
			
			if( !System.DateTime.TryParseExact(friendListData[i].lastLoginTime, "yyyyMMddHHmmssfff", null, System.Globalization.DateTimeStyles.None, out tempDateTime) )
				friendListData[i].lastLoginTime = DBManager.Instance.GetFormattedTimeStamp();
			// The row index is also the friend's index in friendListData, which
			// DeleteButtonPressed relies on.
			infoInstances[i].SetID(i);
			infoInstances[i].SetupUi(friendListData[i].monsterId, friendListData[i].monsterLevel, friendListData[i].name, friendListData[i].level, friendListData[i].lastLoginTime);
		}
		grid.Reposition();
		
		StartCoroutine(RepositionScrollView());
		
		
	}

	public void ShowMonsterInfo(int monsterId, int monsterLevel){
		
		UIMonsterInfoHelper.Instance.UpdateUiAndShowHelper(monsterId, monsterLevel);
		
		UIMonsterInfoHelper.Instance.MonsterInfoHidden += MonsterInfoHidden;
		
		MainController.Instance.HideTopUiPart();
		MainController.Instance.HideBottomUiPart();
		
		this.gameObject.SetActive(false);
	}

	public void DeleteButtonPressed(int id){
		// Reloads if the data was never loaded or came back empty, so the index lookup below has a
		// list to read.
		if( friendListData == null || friendListData.Count == 0 )
			GetFriendListData();

		selectedID = id;
		var friendData = friendListData[id];
		confirmPanelInfo.SetupDeleteRequest(friendData.monsterId, friendData.monsterLevel, friendData.name, friendData.level, friendData.lastLoginTime);
		confirmPanelInfo.gameObject.SetActive(true);
	}
	
	public void HideConfirmPanelInfo(){
		confirmPanelInfo.gameObject.SetActive(false);
	}
	
	void ShowMainPanelInfo(){
		titleViewTransition.StartTransition();
		mainViewTransition.StartTransition();
	}

	IEnumerator UpdateList(){
		Debug.Log("Update list");

		for (int i = 0; i < infoInstances.Count; i++) {
			Destroy(infoInstances[i].gameObject);
		}
		infoInstances.Clear();
		
		// Destroyed rows disappear only at the end of the frame. Waiting one frame keeps them out
		// of the rebuilt grid.
		yield return null;
		
		GetFriendListData();
		GenerateList();
		HideConfirmPanelInfo();
		ShowMainPanelInfo();
	}

	void FriendListUpdated(string data){
		Debug.Log("Friend Update list");
		DBManager.Instance.UpdatePlayerDataFriends(data);
		
		StartCoroutine(UpdateList());
	}
	
	void FriendListUpdateFailed(string error){
		LoadingTransitionHandler.Instance.ShowOkErrorWindow();
		// On failure the panel closes and the main view returns without rebuilding the list.
		HideConfirmPanelInfo();
		ShowMainPanelInfo();
	}

	public void DeleteRequest(){
		Debug.Log("Delete friend.");
		
		List<int> friendListId = new List<int>();
		// selectedID comes from the last DeleteButtonPressed call.
		friendListId.Add(friendListData[selectedID].id);
		
		StartCoroutine(NetworkManager.Instance.DeleteFriend(friendListId, FriendListUpdated, FriendListUpdateFailed));
	}
}

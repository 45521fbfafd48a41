/*
 * Lists pending friend requests from DBManager and runs accept or reject for one request or for
 * all. A row button passes its index, which opens the filled confirmation panel and stores the
 * index in currentListId. The panel's Yes button then sends the chosen ids through NetworkManager.
 * On success FriendListUpdated stores the reply and UpdateList rebuilds the rows and closes the
 * panel; on failure an error window opens. requestData and instances stay parallel, so a row's
 * index is also its request's index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FriendConfirmationManager : MonoBehaviour {
	
	public UIGrid grid;
	
	public Gui_startTransition mainViewTransition;
	public Gui_startTransition titleViewTransition;
	
	List<FriendData> requestData;
	
	public FriendConfirmationInfo baseInstance;
	List<FriendConfirmationInfo> instances = new List<FriendConfirmationInfo>();

	public FriendConfirmationPanelInfo confirmPanelInfo;
	
	/// <summary>
	/// Index of the request awaiting confirmation. The single-request handlers set it, and it is
	/// reset to -1 on every rebuild.
	/// </summary>
	int currentListId = 0;
	
	[SerializeField] GameObject btnAcceptAll;
	[SerializeField] GameObject btnRejectAll;

	[SerializeField] WindowTransitionHandler windowNoRequests;

	void Start () {
		GetFriendRequest();
		GenerateList();
	}
	
	void GetFriendRequest(){
		requestData = DBManager.Instance.GetFriendRequestList();
	}
	
	void GenerateList(){
		var tempDateTime = new System.DateTime();
		for (int i = 0; i < requestData.Count; i++) {
			// Rows show time since last login, so a login time not in yyyyMMddHHmmssfff form is
			// replaced with the current formatted time stamp.
			if( !System.DateTime.TryParseExact(requestData[i].lastLoginTime, "yyyyMMddHHmmssfff", null, System.Globalization.DateTimeStyles.None, out tempDateTime) )
				requestData[i].lastLoginTime = DBManager.Instance.GetFormattedTimeStamp();
			
			instances.Add(Instantiate(baseInstance) as FriendConfirmationInfo);
			instances[i].transform.parent = grid.transform;
			instances[i].transform.localScale = Vector3.one;
			instances[i].gameObject.SetActive(true);
			// The loop index becomes the row's listId, which button presses use to find their
			// entry in requestData.
			instances[i].SetupUi(i, requestData[i].monsterId, requestData[i].monsterLevel, requestData[i].name, requestData[i].level);
			instances[i].gameObject.SetActive(true);
		}
		grid.Reposition();
		
		// With no requests, the bulk buttons are hidden and the empty-state window is shown.
		if( requestData.Count == 0 ){
			btnAcceptAll.SetActive(false);
			btnRejectAll.SetActive(false);
			windowNoRequests.TransitionIn();
		}else{
			btnAcceptAll.SetActive(true);
			btnRejectAll.SetActive(true);
			windowNoRequests.TransitionOut();
		}
	}
	
	IEnumerator UpdateList(){
		Debug.Log("Update list");
		currentListId = -1;
		
		for (int i = 0; i < instances.Count; i++) {
			Destroy(instances[i].gameObject);
		}
		instances.Clear();
		
		// Destroy takes effect at the end of the frame. Waiting one frame keeps the old rows out
		// of the grid before it is rebuilt and repositioned.
		yield return null;
		
		GetFriendRequest();
		GenerateList();
		HideConfirmPanelInfo();
	}
	
	/// <summary>
	/// Same rebuild as UpdateList, but the confirmation panel is left as it is; run it with
	/// StartCoroutine.
	/// </summary>
	public IEnumerator RefreshList(){
		Debug.Log("Refresh list");
		currentListId = -1;
		
		for (int i = 0; i < instances.Count; i++) {
			Destroy(instances[i].gameObject);
		}
		instances.Clear();
		
		yield return null;

		GetFriendRequest();
		GenerateList();
	}
	
	void FriendListUpdated(string data){
		Debug.Log("Friend Update list");
		DBManager.Instance.UpdatePlayerDataFriends(data);
		
		StartCoroutine(UpdateList());
	}
	
	void FriendListUpdateFailed(string error){
		LoadingTransitionHandler.Instance.ShowOkErrorWindow();
	}
	
	public void ShowConfirmPanelInfo(){
		titleViewTransition.TransitionExit();
		mainViewTransition.TransitionExit();
		confirmPanelInfo.gameObject.SetActive(true);
	}
	
	public void HideConfirmPanelInfo(){
		titleViewTransition.StartTransition();
		mainViewTransition.StartTransition();
		
		confirmPanelInfo.gameObject.SetActive(false);
	}
	
	public void AcceptRequestButtonPressed(int listId){
		confirmPanelInfo.SetupAcceptRequest(requestData[listId].monsterId, requestData[listId].monsterLevel, requestData[listId].name, requestData[listId].level, requestData[listId].lastLoginTime);
		ShowConfirmPanelInfo();
		
		currentListId = listId;
	}
	
	public void RejectRequestButtonPressed(int listId){
		confirmPanelInfo.SetupRejectRequest(requestData[listId].monsterId, requestData[listId].monsterLevel, requestData[listId].name, requestData[listId].level, requestData[listId].lastLoginTime);
		ShowConfirmPanelInfo();
		
		currentListId = listId;
	}
	
	public void AcceptAllButtonPressed(){
		confirmPanelInfo.SetupAcceptAllRequest();
		ShowConfirmPanelInfo();
	}
	
	public void RejectAllButtonPressed(){
		confirmPanelInfo.SetupRejectAllRequest();
		ShowConfirmPanelInfo();
	}
	
	
	public void AcceptRequest(){
		Debug.Log("AcceptRequest");
		
		List<int> friendListId = new List<int>();
		// Reads the index stored by the row button, so this must follow
		// AcceptRequestButtonPressed.
		friendListId.Add(requestData[currentListId].id);
		
		StartCoroutine(NetworkManager.Instance.AcceptFriendRequests(friendListId, FriendListUpdated, FriendListUpdateFailed));
	}
	
	public void RejectRequest(){
		Debug.Log("RejectRequest");
		
		List<int> friendListId = new List<int>();
		friendListId.Add(requestData[currentListId].id);
		
		StartCoroutine(NetworkManager.Instance.RejectFriendRequests(friendListId, FriendListUpdated, FriendListUpdateFailed));
	}
	
	public void AcceptAllRequest(){
		Debug.Log("AcceptAllRequest");
		
		List<int> friendListId = new List<int>();
		// Every loaded request id goes out in a single network call.
		for (int i = 0; i < requestData.Count; i++) {
			friendListId.Add(requestData[i].id);
		}
		
		StartCoroutine(NetworkManager.Instance.AcceptFriendRequests(friendListId, FriendListUpdated, FriendListUpdateFailed));
	}
	
	public void RejectAllRequest(){
		Debug.Log("RejectAllRequest");
		
		List<int> friendListId = new List<int>();
		for (int i = 0; i < requestData.Count; i++) {
			friendListId.Add(requestData[i].id);
		}
		
		StartCoroutine(NetworkManager.Instance.RejectFriendRequests(friendListId, FriendListUpdated, FriendListUpdateFailed));
	}
}

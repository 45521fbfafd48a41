/*
 * Drives the message inbox. Each enable rebuilds the button list from DBManager's messages, split
 * into read and unread rows by locally saved read flags, and the manager switches between that
 * list and the MessageInfo detail view. An unread, unclaimed message is first reported to the
 * server and shown only on success. Deleting one message or all unlocked ones goes through a
 * confirm dialog and a server request, and the list is rebuilt after a successful delete. Button
 * ids and currentMessageId are indexes into messages, while locks, read flags and deletes use each
 * Message's own id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plain data for one inbox message; has_reward and reward_type decide the reward line MessageInfo
/// shows.
/// </summary>
public class Message
{
	public int id;
	public string title;
	public string body;
	public string reward_type;
	public int reward_id;
	public int reward_amount;
	public bool is_claimed;
	public bool has_reward;
	public string timeStamp;
}

public class MessageManager : MonoBehaviour {
	public static MessageManager Instance;
	public GameObject messageList;
	
	private MessageButton messageButton;
	public MessageButton unreadButton;
	public MessageButton readButton;
	public UIGrid grid;
	
	List<Message> messages = new List<Message>();
	List<GameObject> buttons = new List<GameObject>();
	
	public UIScrollView scrollView;
	
	public MessageInfo messageInfo;
	
	List<int> messageListToDelete = new List<int>();
	
	public int currentMessageId;
	
	[SerializeField]
	WindowTransitionHandler windowNoMessages;
	
	/* For Confirmation */
	public GameObject confirmDelete;
	public GameObject confirmDeleteAll;
	public GameObject deleteAllMessageGO;
	
	public GameObject hideMessageGO;
	
	void Awake()
	{
		// A second manager removes only this component, leaving the first one as Instance.
		if(Instance != null) {
			Destroy(this);
		}
		else {
			Instance = this;
		}
	}
	
	void OnEnable()
	{
		UpdateMessages();
	}
	
	public void UpdateMessages()
	{
		
		DeleteAllButtons();
		messageList.SetActive(true);
		hideMessageGO.SetActive(true);
		GetMessages();
		CreateMessageButton();
		// Delete-all is hidden when nothing could be deleted, since it only queues unlocked
		// messages.
		if(messages.Count == 0 || IsAllMessagesLocked())
		{
			deleteAllMessageGO.SetActive(false);
		}
		else
		{
			deleteAllMessageGO.SetActive(true);
		}
		StartCoroutine(ScrollViewReposition());
	}
	
	bool IsAllMessagesLocked()
	{
		for (int i = 0; i < messages.Count; i++) {
			if(!LocalSaveManager.Instance.IsMessageLocked(messages[i].id))
				return false;
		}
		
		return true;
	}
	
	IEnumerator ScrollViewReposition()
	{
		// Waits one frame, so the scroll view resets after the rows just added under the grid.
		yield return null;		
		scrollView.ResetPosition();
	}
	
	void GetMessages()
	{
		messages.Clear();
		messages = DBManager.Instance.GetAllMessages();
		if(messages.Count == 0)
		{
			windowNoMessages.TransitionIn();
		}
		else
		{
			windowNoMessages.gameObject.SetActive(false);
		}
	}
	
	void CreateMessageButton()
	{
		for (int i = 0; i < messages.Count; i++) {
			if(!LocalSaveManager.Instance.IsMessageRead(messages[i].id)) {
				AddUnreadMessage(i,messages[i].id, messages[i].title,LocalSaveManager.Instance.GetMessageTimeStamp(messages[i].id));
			}
			else {
				AddReadMessage(i,messages[i].id, messages[i].title,LocalSaveManager.Instance.GetMessageTimeStamp(messages[i].id));
			}
		}
				
		grid.Reposition();
	}
	
	void DeleteAllButtons()
	{
		for (int i = 0; i < buttons.Count; i++) {
			// DestroyImmediate removes the old rows now rather than at the end of the frame. That
			// way the grid.Reposition later in the same UpdateMessages call lays out only the new
			// rows.
			DestroyImmediate(buttons[i].gameObject);
		}
		
		buttons.Clear();
	}

	private void AddUnreadMessage(int buttonId, int id, string title, string timeStamp) {

		messageButton = Instantiate(unreadButton) as MessageButton;
		buttons.Add(messageButton.gameObject);

		// buttonId is the index into messages, not the message id; MessagePressed indexes messages
		// with it.
		messageButton.SetupButton(buttonId,title, timeStamp);
		messageButton.transform.parent = grid.transform;
		messageButton.transform.localScale = Vector3.one;
		
		messageButton.gameObject.name = buttonId.ToString("D2");
		messageButton.gameObject.SetActive(true);
		
	}

	private void AddReadMessage(int buttonId, int id, string title, string timeStamp) {
		
		messageButton = Instantiate(readButton) as MessageButton;
		buttons.Add(messageButton.gameObject);

		messageButton.SetupButton(buttonId,title, timeStamp, LocalSaveManager.Instance.IsMessageLocked(id));
		messageButton.transform.parent = grid.transform;
		messageButton.transform.localScale = Vector3.one;
		
		messageButton.gameObject.SetActive(true);
		
	}
	
	/// <summary>
	/// id is an index into messages. Viewing saves the message as read, so the next rebuild shows
	/// it as a read row.
	/// </summary>
	void ShowMessageInfo(int id)
	{
		messageInfo.SetupUi(messages[id],id);
		LocalSaveManager.Instance.SaveReadMessage(messages[id].id);
		
		messageList.SetActive(false);
		deleteAllMessageGO.SetActive(false);
		
		messageInfo.gameObject.SetActive(true);	
		hideMessageGO.SetActive(false);
	}
	
	void MessageUpdatedSuccess(string playerData)
	{	
		DBManager.Instance.UpdatePlayerData(playerData);
		ShowMessageInfo(currentMessageId);
		currentMessageId = -1;
	}
	
	void MessageUpdateFailed(string errorMessage)
	{
		currentMessageId = -1;
		LoadingTransitionHandler.Instance.ShowOkErrorWindow();
	}
	
	int lastPressedIndex;

	public void MessagePressed(int id)
	{
		lastPressedIndex = id;
		// A message already read locally, or already claimed, is shown without a server call.
		// Otherwise the index waits in currentMessageId until the server answers.
		if (LocalSaveManager.Instance.IsMessageRead(messages[id].id)) {
			ShowMessageInfo(id);
		}
		else {
			if(messages[id].is_claimed == true)
			{
				ShowMessageInfo(id);
				return;
			}
			currentMessageId = id;
			StartCoroutine(NetworkManager.Instance.UpdateMessageRead(messages[id],MessageUpdatedSuccess,MessageUpdateFailed));
		}
	}
	
	void MessageDeleteSuccess(string playerData)
	{
		HideMessage(false);
		currentMessageId = -1;
		DBManager.Instance.UpdatePlayerDataMessage(playerData);
		
		messageInfo.gameObject.SetActive(false);
		UpdateMessages();
	}
	
	void MessageDeleteFailed(string errorMessage)
	{
		Debug.Log("Evil MESSAGE");
		HideMessage(false);
		// Reopens the message pressed last, as CancelDelete does, or the list after a delete-all,
		// as CancelDeleteAll does.
		if (messageInfo.gameObject.activeSelf) {
			ShowMessageInfo(lastPressedIndex);
		}
		else {
			UpdateMessages();
		}
		currentMessageId = -1;
		LoadingTransitionHandler.Instance.ShowOkErrorWindow();
	}
	
	void HideMessage(bool toggle)
	{
		//hide buttons on messages
		hideMessageGO.SetActive(!toggle);
	}
	
	public void DeleteMessage(int id)
	{
		Debug.Log("DELETING MESSAGE");
		// Hides the message buttons while the confirm dialog is up; every outcome (success,
		// failure or either cancel) calls HideMessage(false).
		HideMessage(true);
		
		messageListToDelete.Clear();
		messageListToDelete.Add(id);
		confirmDelete.SetActive(true);
	}
	
	public void DeleteAllMessage()
	{
		Debug.Log("DELETING ALL MESSAGES");
		HideMessage(true);
		
		messageListToDelete.Clear();		
		// Locked messages are left out, so delete-all never touches them; the queued values are
		// message ids.
		for (int i = 0; i < messages.Count; i++) {
			if(!LocalSaveManager.Instance.IsMessageLocked(messages[i].id))
			{
				messageListToDelete.Add(messages[i].id);
			}
		}		
		confirmDeleteAll.SetActive(true);
		
		messageList.SetActive(false);
		deleteAllMessageGO.SetActive(false);
	}
	
	public void ConfirmDelete()
	{
		// Sends whichever list DeleteMessage or DeleteAllMessage last prepared.
		StartCoroutine(NetworkManager.Instance.DeleteMessage(messageListToDelete,MessageDeleteSuccess,MessageDeleteFailed));
	}
	
	public void CancelDelete()
	{
		Debug.Log("Evil MESSAGE");
		HideMessage(false);
		ShowMessageInfo(lastPressedIndex);
	}
	
	public void CancelDeleteAll()
	{
		Debug.Log("Evil MESSAGE");
		HideMessage(false);
		UpdateMessages();
	}
}

/*
 * Runs the friend search screen. UpdateSearchId parses the typed id, slides the main view out and
 * starts DBManager's FindPlayerId coroutine with a failure callback and a success callback. On
 * success the last-login stamp is checked, searchInfoUI is filled, and the friend or not-friend
 * panel is chosen through DBManager.IsFriend. On failure the error text is set and the error
 * object shown. SendFriendRequest reuses the stored searchId. ShowMonsterInfo hides this screen
 * and the top and bottom UI until UIMonsterInfoHelper raises MonsterInfoHidden.
 */
using UnityEngine;

public static class FriendSearchErrorFeedback {
	public static string ConnectionError {
		get{
			return "Connection error!";
		}
	}

	public static string InvalidPlayerId {
		get{
			return "ID could not be found, please ensure the keyed-in ID is correct";
		}
	}
	
	public static string SelfAdding {
		get{
			return "Unable to search this ID";
		}
	}
}

public class FriendSearchManager : MonoBehaviour {
	
	public static FriendSearchManager Instance;
	
	public int searchId;
	
	public WindowTransitionHandler mainViewTransition;
	public UILabel playerIdLabel;
	public UILabel searchLabel;
	public UIInput searchInput;


	[SerializeField] private UILabel labelErrorFeedback;

	public FriendSearchInfo searchInfoUI;
	
	private void Awake () {
		// Keeps the first instance. A later one removes only its own component, not its
		// GameObject.
		if (Instance != null) {
			Destroy (this);
			return;
		}	
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		// D8 pads to eight digits, e.g. 1234 shows as "00001234".
		playerIdLabel.text = DBManager.Instance.GetPlayerId ().ToString ("D8");
	}
	
	
	//Asynchronous call, using delegate functions as means of callback
	private void FailedToFindId(string error) {
		Debug.Log ("Failed to find id");
		labelErrorFeedback.text = error;
		searchInfoUI.HideSearchedPlayer ();
		searchInfoUI.ShowError ();
	}
	
	private void SucceedToFindId(FriendData friendData) {
		Debug.Log ("Succeed to find id");
		System.DateTime tmpTime = new System.DateTime();
		// The stamp must match the 17-digit pattern yyyyMMddHHmmssfff. Otherwise it is replaced by
		// GetFormattedTimeStamp so SetupUi still receives a string from DBManager.
		if (!System.DateTime.TryParseExact(friendData.lastLoginTime, "yyyyMMddHHmmssfff", null,
		                                   System.Globalization.DateTimeStyles.None, out tmpTime)) {
			friendData.lastLoginTime = DBManager.Instance.GetFormattedTimeStamp();
		}
		// Clears any error left by an earlier failed search before showing the result.
		searchInfoUI.HideError ();
		searchInfoUI.SetupUi (friendData.monsterId, friendData.monsterLevel, friendData.name, friendData.level, friendData.lastLoginTime);
		if(DBManager.Instance.IsFriend (friendData.id)){
			searchInfoUI.ShowSucceedFriend ();
		} else {
			searchInfoUI.ShowSucceedNotFriend ();
		}
	}
	
	public void UpdateSearchId() {
		searchId = -1;
		// TryParse writes 0 to searchId on failure, so the -1 never survives: "abc" searches id 0,
		// while "00001234" searches 1234.
		int.TryParse (searchLabel.text, out searchId);
		mainViewTransition.TransitionOut ();
		// The coroutine runs on this component, and one of the two callbacks fires when the lookup
		// ends.
		StartCoroutine(DBManager.Instance.FindPlayerId(searchId, FailedToFindId, SucceedToFindId));
	}
	
	//Should be the function called from UI button
	public void SearchPressed() {
		searchInput.Submit ();
	}

	//Friend Request
	private void FriendRequestSuccessCallback(string status) {
		// After a successful request the main view slides back in and the result card is cleared.
		mainViewTransition.TransitionIn ();
		searchInfoUI.HideSearchedPlayer ();
	}
	
	private void FriendRequestFailedCallback(string status) {
		LoadingTransitionHandler.Instance.ShowOkErrorWindow();
	}
	
	public void SendFriendRequest(){
		// Sends the request for the id from the last UpdateSearchId.
		StartCoroutine(NetworkManager.Instance.RequestFriend (searchId, FriendRequestSuccessCallback, FriendRequestFailedCallback));
	}

	private void MonsterInfoHidden() {
		MainController.Instance.ShowTopUiPart ();
		MainController.Instance.ShowBottomUiPart ();
		gameObject.SetActive (true);
		// Unsubscribing makes the handler run once for each ShowMonsterInfo call.
		UIMonsterInfoHelper.Instance.MonsterInfoHidden -= MonsterInfoHidden;
	}
	
	public void ShowMonsterInfo(int monsterId,int monsterLevel) {
		UIMonsterInfoHelper.Instance.UpdateUiAndShowHelper (monsterId, monsterLevel);
		UIMonsterInfoHelper.Instance.MonsterInfoHidden += MonsterInfoHidden;
		
		MainController.Instance.HideTopUiPart ();
		MainController.Instance.HideBottomUiPart ();
		gameObject.SetActive (false);
	}

}

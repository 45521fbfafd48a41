/*
 * Confirmation dialog for friend actions. Each Setup method fills the preview and prompt and
 * records an action in friendConfirmStatus. YesButtonPressed later turns that status into the
 * matching call on FriendConfirmationManager.
 */
using UnityEngine;

public class FriendConfirmationPanelInfo : MonoBehaviour {
	
	public FriendConfirmationManager friendConfirmManager;
	public FriendConfirmationStatus friendConfirmStatus;
	public FriendListInfo panelInfo;
	public UILabel requestLabel;
	
	/// <summary>
	/// Single-request variants show the friend's preview card. The all-request variants hide it,
	/// since no one friend is meant.
	/// </summary>
	public void SetupAcceptRequest (int monsterId, int monsterLevel, string name, int level, string loginTime){
		panelInfo.SetupUi(monsterId, monsterLevel, name, level, loginTime);
		panelInfo.gameObject.SetActive(true);
		
		// The prompt is the localized verb, a space, then the friend's name.
		requestLabel.text = Localization.Get("GENERIC_ACCEPT") + " " + name;
		
		friendConfirmStatus = FriendConfirmationStatus.Accept;
	}
	
	public void SetupRejectRequest (int monsterId, int monsterLevel, string name, int level, string loginTime){
		panelInfo.SetupUi(monsterId, monsterLevel, name, level, loginTime);
		panelInfo.gameObject.SetActive(true);
		
		requestLabel.text = Localization.Get("GENERIC_REJECT") + " " + name;
		
		friendConfirmStatus = FriendConfirmationStatus.Reject;
	}
	
	public void SetupAcceptAllRequest(){
		panelInfo.gameObject.SetActive(false);
		
		requestLabel.text = Localization.Get("GENERIC_ACCEPT_ALL");
		
		friendConfirmStatus = FriendConfirmationStatus.AcceptAll;
	}
	
	public void SetupRejectAllRequest(){
		panelInfo.gameObject.SetActive(false);
		
		requestLabel.text = Localization.Get("GENERIC_REJECT_ALL");
		
		friendConfirmStatus = FriendConfirmationStatus.RejectAll;
	}
	
	/// <summary>
	/// Reuses the preview card and builds the prompt from the localized delete verb and the name.
	/// </summary>
	public void SetupDeleteRequest (int monsterId, int monsterLevel, string name, int level, string loginTime){
		panelInfo.SetupUi(monsterId, monsterLevel, name, level, loginTime);
		panelInfo.gameObject.SetActive(true);
		
		requestLabel.text = Localization.Get("GENERIC_DELETE") + " " + name;
		
		friendConfirmStatus = FriendConfirmationStatus.Reject;
	}

	/// <summary>
	/// A status with no case here makes Yes do nothing.
	/// </summary>
	public void YesButtonPressed(){
		switch (friendConfirmStatus) {
		case FriendConfirmationStatus.Accept:
			friendConfirmManager.AcceptRequest();
			break;
			
		case FriendConfirmationStatus.Reject:
			friendConfirmManager.RejectRequest();
			break;
			
		case FriendConfirmationStatus.AcceptAll:
			friendConfirmManager.AcceptAllRequest();
			break;
			
		case FriendConfirmationStatus.RejectAll:
			friendConfirmManager.RejectAllRequest();
			break;
		}
	}
}

/*
 * Drives the after-battle friend helper panel. SetupHelperUi fills the helper's card and shows
 * either the friend point panel or the offer to make friends. The buttons either return to the
 * main screen or send a friend request. A full friend list swaps the offer for the limit notice. A
 * failed request hides the offer and shows a retry window, and the offer comes back once that
 * window is closed.
 */
using UnityEngine;

public class RewardFriendHelper : MonoBehaviour 
{
	public FriendButton friendButton;

	// Already friend UI
	public GameObject friendGetPalPoint;
	public UILabel friendPalPointLabel;

	// Not friend UI
	public GameObject makeFriend;
	public UILabel makeFriendPalPointLabel;
	public GameObject invitationSent;

	// Friend List Full
	public GameObject limitReach;
	public UILabel limitReachLabel;

	private void SetupHelperIsFriend()
	{
		// Shows friend points as current/maximum, for example 40/100.
		friendPalPointLabel.text = DBManager.Instance.GetFriendPointAmount().ToString() + "/" + DBManager.Instance.GetMaxFriendPointAmount().ToString();
		friendGetPalPoint.SetActive(true);
	}

	private void SetupHelperIsNotFriend()
	{
		makeFriendPalPointLabel.text = DBManager.Instance.GetFriendPointAmount().ToString() + "/" + DBManager.Instance.GetMaxFriendPointAmount().ToString();
		makeFriend.SetActive(true);
	}

	private void ShowFriendListFull()
	{
		makeFriend.SetActive(false);
		limitReach.SetActive(true);
	}

	private void SendFriendRequest()
	{
		// The request runs as a coroutine on this object, and its callbacks switch the panels.
		StartCoroutine(NetworkManager.Instance.RequestFriend(FriendHelperData.Instance.playerId, 
		new GenericDelegate<string>(
		FriendRequestSuccessCallback), 
			new GenericDelegate<string>(FriendRequestFailedCallback)));
	}

	private void FriendRequestSuccessCallback(string result)
	{
		invitationSent.SetActive(true);
	}

	private void ErrorOkCallback(GameObject go)
	{
		makeFriend.SetActive(true);
	}

	private void FriendRequestFailedCallback(string error)
	{
		makeFriend.SetActive(false);
		LoadingTransitionHandler.Instance.ShowRetryErrorWindow(ErrorOkCallback);
	}

	public void SetupHelperUi()
	{
		friendButton.SetFriend(FriendHelperData.Instance.playerName, 
			FriendHelperData.Instance.currentLevel, 
			FriendHelperData.Instance.isFriend, 
			FriendHelperData.Instance.monsterId,
			FriendHelperData.Instance.monsterLevel);

		if (FriendHelperData.Instance.isFriend)
		{
			SetupHelperIsFriend();
		}
		else
		{
			SetupHelperIsNotFriend();
		}
	}

	public void OkPressed()
	{
		RewardManager.Instance.GoToMain();
	}

	public void YesMakeFriendButtonPressed()
	{
		if (DBManager.Instance.IsFriendListFull())
		{
			ShowFriendListFull();
		}
		else
		{
			SendFriendRequest();
		}
	}

	public void NoMakeFriendButtonPressed()
	{
		RewardManager.Instance.GoToMain();
	}
}

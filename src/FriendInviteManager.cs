/*
 * Builds a localized invite message and opens it in a messaging app, mail or SMS. It also grants
 * one magic stone each for opening the Facebook page and the store rating page. Each reward marker
 * object acts as the claim flag. Start hides markers LocalSaveManager has recorded, and opening a
 * page hides the marker before the server request. Success records the claim locally and adds the
 * stone in DBManager.
 */
using UnityEngine;
using System.Collections;

public class FriendInviteManager : MonoBehaviour {
	
	string bodyText;

	public GameObject facebookMagicStoneGO;
	public GameObject rateUsMagicStoneGO;


	void Start () {
		bodyText = Localization.Get("INVITE_BODY");
		Debug.Log(bodyText);

		if(LocalSaveManager.Instance.HasBeenRated()){
			rateUsMagicStoneGO.SetActive(false);
		}
		
		if(LocalSaveManager.Instance.HasFacebookMagicStoneClaimed()){
			facebookMagicStoneGO.SetActive(false);
		}

		// Appended after localization, so all three invite methods send the store link.
		bodyText = bodyText + "\n market://details?id=net.galnetix.bravestriker";
	}
	
	
	
	public void InviteByLine(){
		// The body is URL-escaped because it travels as a query value.
		Application.OpenURL("http://line.me/R/msg/text/?"+WWW.EscapeURL(bodyText));
	}
	
	public void InviteByMail(){
		Application.OpenURL("mailto:emailgoeshere@email.com?subject=" + WWW.EscapeURL("Brave Strikers") + "&body=" + WWW.EscapeURL(bodyText));
	}
	
	public void InviteBySMS(){
		Application.OpenURL("sms:0000000000?body=" + WWW.EscapeURL(bodyText));
	}
	
	
	void UpdateFacebookSuccess(string playerData){
		
		LocalSaveManager.Instance.ClaimFacebookMagicStone();
		
		DBManager.Instance.AddMagicStone(1);
		
		facebookMagicStoneGO.SetActive(false);
	}
	
	void UpdateFacebookFailed(string error){
		LoadingTransitionHandler.Instance.ShowRetryErrorWindow(RetryFacebook);
	}
	
	void RetryFacebook(GameObject go){
		StartCoroutine(AddFacebookMagicStone());
	}
	
	/// <summary>
	/// Waits to the end of the frame, then asks the server for one more stone. On failure a retry
	/// window opens, and its callback starts this coroutine again.
	/// </summary>
	IEnumerator AddFacebookMagicStone(){
		
		yield return new WaitForEndOfFrame();
		
		yield return StartCoroutine(NetworkManager.Instance.UpdatePlayerMagicStoneAmount(1, UpdateFacebookSuccess, UpdateFacebookFailed));
	}
	
	
	
	public void OpenFacebookPage(){
		float openTime = Time.time;
		Application.OpenURL(Constants.facebookAppPageUrl);
		
		if( Time.timeSinceLevelLoad - openTime <= 1.0f ){
			Application.OpenURL(Constants.facebookWebPageUrl);
		}
		
		// Hiding the marker first means a second tap while the request is pending does not ask for
		// a second stone.
		if( facebookMagicStoneGO.activeSelf ){
			facebookMagicStoneGO.SetActive(false);
			StartCoroutine(AddFacebookMagicStone());
		}
	}
	
	void UpdateRateUsSuccess(string playerData){
		
		LocalSaveManager.Instance.PlayerRated();
		
		DBManager.Instance.AddMagicStone(1);
		
		rateUsMagicStoneGO.SetActive(false);
	}
	
	void UpdateRateUsFailed(string error){
		LoadingTransitionHandler.Instance.ShowRetryErrorWindow(RetryRateUs);
	}
	
	void RetryRateUs(GameObject go){
		StartCoroutine(AddRateUsMagicStone());
	}
	
	IEnumerator AddRateUsMagicStone(){
		
		yield return new WaitForEndOfFrame();
		
		yield return StartCoroutine(NetworkManager.Instance.UpdatePlayerMagicStoneAmount(1, UpdateRateUsSuccess, UpdateRateUsFailed));
	}
	
	
	public void OpenRateUsPage(){
		Application.OpenURL(Constants.storeUrl);
		
		if( rateUsMagicStoneGO.activeSelf ){
			rateUsMagicStoneGO.SetActive(false);
			StartCoroutine(AddRateUsMagicStone());
		}
	}
}

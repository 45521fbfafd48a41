/*
 * Shows one searched player's card: monster icon, name, zero-padded level and a relative
 * last-login text. It also switches between the friend and not-friend panels and an error object.
 * SetupUi stores the monster id and level so that ShowMonsterInfo can later pass them to
 * FriendSearchManager. Both ShowSucceed methods activate the card before choosing a panel, and
 * HideSearchedPlayer turns all three off.
 */
using UnityEngine;

public class FriendSearchInfo : MonoBehaviour {
	public UITexture iconTexture;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel lastLoginLabel;
	
	public GameObject errorGO;

	public GameObject searchedPlayerUi;
	public GameObject friendUi;
	public GameObject notFriendUi;
	
	private int monsterLevel;
	private int monsterId;

	private void ShowSearchedPlayer(){
		searchedPlayerUi.SetActive (true);
	}

	public void SetupUi(int monsterId,int monsterLevel,string playerName, int level, string lastLogin) {
		this.monsterId = monsterId;
		this.monsterLevel = monsterLevel;
		iconTexture.mainTexture = AssetBundleManager.Instance.GetMonsterIcon (monsterId);
		nameLabel.text = playerName;
		// D2 pads to at least two digits, e.g. 7 gives "07" while 123 stays "123".
		levelLabel.text = Localization.Get ("LEVEL_ABBREVIATE") + " " + level.ToString ("D2");
		System.TimeSpan relativeTime = DBManager.Instance.GetTimeDifferenceToNow (lastLogin);
		int count = 0;
		// Picks the largest non-zero unit: days, then hours, else minutes. Abs also makes a time
		// in the future read as positive. For 1 day 5 hours, Days is 1, so LAST_LOGIN_DAY gets
		// "1". For 3 hours 20 minutes it gets LAST_LOGIN_HOURS with "3".
		if (Mathf.Abs (relativeTime.Days) > 0) {
			count = Mathf.Abs(relativeTime.Days);
			if(count > 1){
				lastLoginLabel.text = string.Format (Localization.Get("LAST_LOGIN_DAYS"), count.ToString());
			}else{
				lastLoginLabel.text = string.Format (Localization.Get("LAST_LOGIN_DAY"), count.ToString());
			}
		} else if(Mathf.Abs (relativeTime.Hours) > 0) {
			count = Mathf.Abs(relativeTime.Hours);
			if(count > 1){
				lastLoginLabel.text = string.Format (Localization.Get("LAST_LOGIN_HOURS"), count.ToString());
			}else{
				lastLoginLabel.text = string.Format (Localization.Get("LAST_LOGIN_HOUR"), count.ToString());
			}
		} else {
			// There is no singular key here, so 0 or 1 minute also uses LAST_LOGIN_MINUTES.
			count = Mathf.Abs (relativeTime.Minutes);
			lastLoginLabel.text = string.Format (Localization.Get("LAST_LOGIN_MINUTES"), count.ToString());
		}
	}
	
		
	public void ShowSucceedFriend(){
		ShowSearchedPlayer ();
		notFriendUi.SetActive (false);
		friendUi.SetActive (true);
	}

	public void ShowSucceedNotFriend(){
		ShowSearchedPlayer ();
		friendUi.SetActive (false);
		notFriendUi.SetActive (true);
	}

	public void HideSearchedPlayer(){
		searchedPlayerUi.SetActive (false);
		friendUi.SetActive (false);
		notFriendUi.SetActive (false);
	}
	
	public void ShowError(){
		errorGO.SetActive (true);
	}

	public void HideError(){
		errorGO.SetActive (false);
	}

	/// <summary>
	/// Uses the ids kept by the last SetupUi; before any call both are 0.
	/// </summary>
	public void ShowMonsterInfo() {
		FriendSearchManager.Instance.ShowMonsterInfo (monsterId, monsterLevel);
	}
}

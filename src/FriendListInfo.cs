/*
 * A row or preview card for one friend, showing the monster icon, name, level and time since last
 * login. It also opens monster info or starts deletion for the index set with SetID.
 */
using UnityEngine;

public class FriendListInfo : MonoBehaviour {
	
	public UITexture monsterTexture;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel loginTimeLabel;
	
	int monsterId = Constants.defaultId;
	int monsterLevel = -1;

	public UiShowMonsterInfo uiShowMonsterInfo;
	
	public int currID = -1;
	public void SetID(int id){
		currID = id;
	}
	
	public void SetupUi (int monsterId, int monsterLevel, string name, int level, string loginTime){
		this.monsterId = monsterId;
		this.monsterLevel = monsterLevel;
		monsterTexture.mainTexture = AssetBundleManager.Instance.GetMonsterIcon(monsterId);
		nameLabel.text = name;
		levelLabel.text = Localization.Get("LEVEL_ABBREVIATE") + " " +level.ToString();
		
		// Only the largest non-zero unit is shown. 1 day 5 hours gives the singular day text with
		// 1, and 0 days 3 hours gives the plural hours text with 3. Under an hour, minutes are
		// shown. Abs keeps counts positive when the login time is later than now.
		var timeSpan = DBManager.Instance.GetTimeDifferenceToNow(loginTime);
		var count = 0;
		if( Mathf.Abs(timeSpan.Days) > 0 ){
			count = Mathf.Abs(timeSpan.Days);
			if( count > 1 )
				loginTimeLabel.text = string.Format(Localization.Get("LAST_LOGIN_DAYS"), count.ToString());
			else
				loginTimeLabel.text = string.Format(Localization.Get("LAST_LOGIN_DAY"), count.ToString());
		}else if( Mathf.Abs(timeSpan.Hours) > 0  ){
			count = Mathf.Abs(timeSpan.Hours);
			if( count > 1 )
				loginTimeLabel.text = string.Format(Localization.Get("LAST_LOGIN_HOURS"), count.ToString());
			else
				loginTimeLabel.text = string.Format(Localization.Get("LAST_LOGIN_HOUR"), count.ToString());
		}else{
			count = Mathf.Abs(timeSpan.Minutes);
			loginTimeLabel.text = string.Format(Localization.Get("LAST_LOGIN_MINUTES"), count.ToString());
		}
	}
	
	public void ShowMonsterInfo(){
		// Without an assigned viewer, the FriendListManager singleton shows the info.
		if(uiShowMonsterInfo != null){
			uiShowMonsterInfo.ShowHelperMonsterInfo(monsterId, monsterLevel);
		}else{
			FriendListManager.Instance.ShowMonsterInfo(monsterId, monsterLevel);	
		}
	}
	
	public void DeleteRequest(){
		FriendListManager.Instance.DeleteButtonPressed(currID);
	}
}

using UnityEngine;

public class FriendListInfo : MonoBehaviour {
	
	public UITexture monsterTexture;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel loginTimeLabel;
	
	int monsterId = -1;
	int monsterLevel = -1;

	public UiShowMonsterInfo uiShowMonsterInfo;
	
	public int currID = -1;
	public void SetID(int id){
		currID = id;
	}
	
	public void SetupUi (int monsterId, int monsterLevel, string name, int level, string loginTime){
		this.monsterId = monsterId;
		this.monsterLevel = monsterLevel;
		monsterTexture.mainTexture = (Texture)AssetBundleManager.Instance.GetMonsterIcon(monsterId);
		nameLabel.text = name;
		levelLabel.text = Localization.Get("LEVEL_ABBREVIATE") + " " +level.ToString();
		
		var timeSpan = DBManager.Instance.GetTimeDifferenceToNow(loginTime);
		var tempNumber = 0;
		if( Mathf.Abs(timeSpan.Days) > 0 ){
			tempNumber = Mathf.Abs(timeSpan.Days);
			if( tempNumber > 1 )
				loginTimeLabel.text = string.Format(Localization.Get("LAST_LOGIN_DAYS"), tempNumber.ToString());
			else
				loginTimeLabel.text = string.Format(Localization.Get("LAST_LOGIN_DAY"), tempNumber.ToString());
		}else if( Mathf.Abs(timeSpan.Hours) > 0  ){
			tempNumber = Mathf.Abs(timeSpan.Hours);
			if( tempNumber > 1 )
				loginTimeLabel.text = string.Format(Localization.Get("LAST_LOGIN_HOURS"), tempNumber.ToString());
			else
				loginTimeLabel.text = string.Format(Localization.Get("LAST_LOGIN_HOUR"), tempNumber.ToString());
		}else{
			tempNumber = Mathf.Abs(timeSpan.Minutes);
			loginTimeLabel.text = string.Format(Localization.Get("LAST_LOGIN_MINUTES"), tempNumber.ToString());
		}
	}
	
	public void ShowMonsterInfo(){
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

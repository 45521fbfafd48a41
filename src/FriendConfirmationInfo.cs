/*
 * One row in the pending friend-request list. It shows the sender's monster icon, name and level.
 * Its buttons reach FriendConfirmationManager with listId, the row's index into the manager's
 * request list.
 */
using UnityEngine;

public class FriendConfirmationInfo : MonoBehaviour {
	
	public UITexture monsterIcon;
	public UILabel nameLabel;
	public UILabel levelLabel;
	
	public FriendConfirmationManager friendConfirmationManager;
	public UiShowMonsterInfo uiShowMonsterInfo;
	
	
	public int listId = - 1;
	
	int monsterId = Constants.defaultId;
	int monsterLevel = -1;
	
	/// <summary>
	/// level fills the label, while monsterId and monsterLevel are kept for the monster-info popup.
	/// </summary>
	public void SetupUi (int listId, int monsterId, int monsterLevel, string name, int level){
		this.listId = listId;
		this.monsterId = monsterId;
		this.monsterLevel = monsterLevel;
		monsterIcon.mainTexture = AssetBundleManager.Instance.GetMonsterIcon(monsterId);
		nameLabel.text = name;
		levelLabel.text = "Lv" + level.ToString();
	}
	
	public void AcceptRequest(){
		Debug.Log("ACCEPT");
		friendConfirmationManager.AcceptRequestButtonPressed(listId);
	}
	
	public void RejectRequest(){
		Debug.Log("REJECT");
		friendConfirmationManager.RejectRequestButtonPressed(listId);
	}
	
	
	public void MonsterIconClicked(){
		uiShowMonsterInfo.ShowHelperMonsterInfo(monsterId, monsterLevel);
	}
}

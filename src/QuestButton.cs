/*
 * A quest row in the selection list. Tapping it parses the quest id from the GameObject's name,
 * checks stamina through QuestSelect, and then either closes the window and selects the quest or
 * shows the insufficient-stamina window.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class QuestButton : MonoBehaviour {

	public QuestSelect questSelect;
	
	public UILabel questNameLabel;
	public UILabel spLabel;
	public RewardViewHelper rewardViewHelper;
	
	public void OnFinished(){
		// The object's name must be integer text; otherwise int.Parse throws a FormatException.
		int questId = int.Parse (gameObject.name);
		if(questSelect.HasSufficientSP(questId)){
			MapManager.Instance.HideQuestSelectWindow();
			questSelect.QuestSelected(questId);
		}else{
			MapManager.Instance.ShowInsufficientSPWindow();
		}
	}

	public void SetupUi(int questId, string questName, int spNeeded, JSONObject rewardData){
		
		questNameLabel.text = questName;
		spLabel.text = Localization.Get("GENERIC_STAMINA_ABBREVIATE")+": " + spNeeded;
		rewardViewHelper.SetupRewardView(questId, rewardData, false);
	}
}

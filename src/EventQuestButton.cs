/*
 * Represents one quest row in the event quest list. SetupUi fills the labels, keeps the stamina
 * cost and builds the reward view. OnFinished compares current stamina with that cost and either
 * enters the quest through EventQuestSelect or shows the insufficient-SP window.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class EventQuestButton : MonoBehaviour {

	public EventQuestSelect eventQuestSelect;
	private int spNeeded;
	
	public UILabel questNameLabel;
	public UILabel spLabel;
	
	public RewardViewHelper rewardViewHelper;

	public void OnFinished() {
		// The quest id is read from the GameObject name. EventQuestSelect sets that name to a
		// two-digit index such as "03", which parses to 3.
		int questId = int.Parse (name);
		int stamina = DBManager.Instance.GetStaminaAmount ();
		if (stamina >= spNeeded) {
			eventQuestSelect.EventQuestSelected(questId);
			Debug.Log (string.Format ("Sufficient SP! Entering quest {0}", questId));
		} else {
			Debug.Log ("Insufficient SP!");
			MapManager.Instance.ShowInsufficientSPWindow();
		}
	}
	
	public void SetupUi(int questId, string questName, int spNeeded, JSONObject rewardData)
	{
		questNameLabel.text	= questName;
		spLabel.text		= "SP: " + spNeeded.ToString();
		this.spNeeded = spNeeded;
		
		rewardViewHelper.SetupRewardView(questId, rewardData, true);
	}
}

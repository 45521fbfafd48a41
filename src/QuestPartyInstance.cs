/*
 * Shows one party's three monsters with icons and levels plus the leader's total luck, and opens
 * monster info for a clicked slot.
 */
using Boomlagoon.JSON;
using UnityEngine;
using System.Collections.Generic;

public class QuestPartyInstance : MonoBehaviour {
	public List<UITexture> icons;
	public List<UILabel> levelLabels;
	public UILabel luckLabel;

	private List<int> boxIds = new List<int>();

	public void SetUi(JSONObject partyData) {
		// Cleared so a repeated SetUi replaces the stored box ids instead of appending to them.
		boxIds.Clear();
		// Exactly three slots are read; slot 0 is the leader, whose total luck fills luckLabel.
		for (int i = 0; i < 3; i++) {
			int boxId = (int)partyData["monster_box_id"].Array[i].Number;
			if (i == 0) {
				luckLabel.text = DBManager.Instance.GetTotalLuckFromBoxId(boxId).ToString();
			}
				
			icons[i].mainTexture = AssetBundleManager.Instance.GetMonsterIcon(DBManager.Instance.GetMonsterIdFromBoxId(boxId));			
			levelLabels[i].text = Localization.Get("LEVEL_ABBREVIATE") + " " + DBManager.Instance.GetMonsterLevel(boxId).ToString();

			boxIds.Add(boxId);
		}
	}

	void MonsterIconClicked(int index) {
		QuestConfirmation.Instance.ShowMonsterInfo(boxIds[index], true);
	}

	public void LeaderIconClicked() {
		MonsterIconClicked(0);
	}

	public void FirstFollowerClicked() {
		MonsterIconClicked(1);
	}

	public void SecondFollowerClicked() {
		MonsterIconClicked(2);
	}
}

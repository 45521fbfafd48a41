using UnityEngine;

/// <summary>
/// The cut-in shown while a player pawn executes its active skill: the monster's icon and the name
/// of its active skill.
/// </summary>
public class ActiveSkillCinematicsHelper : MonoBehaviour {

	[SerializeField]
	private UITexture monsterTexture;

	[SerializeField]
	private UILabel skillNameLabel;

	public void UpdateUI(int monsterId) {
		monsterTexture.mainTexture = AssetBundleManager.Instance.GetMonsterIcon(monsterId);

		int activeSkillId = (int)DBManager.Instance.GetMonsterData(monsterId)["active_skill_id"].Number;
		skillNameLabel.text = DBManager.Instance.GetActiveSkill(activeSkillId)["name_" + Constants.Language].Str;
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}
}

using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// The battle popup describing a pawn's skills: the active skill's name, description and countdown,
/// and the reactive skill's (an attack's) name, description and damage. The helper stays active so
/// Instance is set; Show and Hide switch the panel.
/// </summary>
public class UISkillDescriptionHelper : MonoBehaviour {
	public static UISkillDescriptionHelper Instance;

	[SerializeField]
	private GameObject panel;

	public UILabel activeSkillNameLabel;
	public UILabel activeSkillDescriptionLabel;
	public UILabel activeSkillCountdownLabel;

	public UILabel reactiveSkillNameLabel;
	public UILabel reactiveSkillDescriptionLabel;
	public UILabel reactiveSkillDamageLabel;

	void Awake() {
		Instance = this;
	}

	void Start() {
		Hide();
	}

	public void SetupUi(int activeSkillId, int activeSkillCountdown, int reactiveSkillId, int reactiveSkillDamage) {
		JSONObject activeSkill = DBManager.Instance.GetActiveSkill(activeSkillId);
		activeSkillNameLabel.text = activeSkill["name_" + Constants.Language].Str;
		activeSkillDescriptionLabel.text = activeSkill["description_" + Constants.Language].Str;
		activeSkillCountdownLabel.text = activeSkillCountdown.ToString();

		JSONObject reactiveSkill = DBManager.Instance.GetAttackData(reactiveSkillId);
		reactiveSkillNameLabel.text = reactiveSkill["name_" + Constants.Language].Str;
		reactiveSkillDescriptionLabel.text = reactiveSkill["description_" + Constants.Language].Str;
		reactiveSkillDamageLabel.text = reactiveSkillDamage.ToString();
	}

	public void Show() {
		panel.SetActive(true);
	}

	public void Hide() {
		panel.SetActive(false);
	}
}

using UnityEngine;

/// <summary>
/// A pawn's passive skill. No passive skill has an effect yet; the id is kept, and
/// Constants.defaultId means the monster has none.
/// </summary>
public class PassiveSkillHandler : MonoBehaviour {

	private int passiveSkillId = Constants.defaultId;

	public void SetPassiveSkill(int passiveSkillId) {
		this.passiveSkillId = passiveSkillId;

		if (passiveSkillId != Constants.defaultId) {
			Debug.Log("[PassiveSkillHandler] Passive skill " + passiveSkillId + " set on " + name);
		}
	}
}

/*
 * Passes the skill's recover percentage to the owner's heal helper at setup, then turns that
 * helper on or off with the skill.
 */
using UnityEngine;

public class HealActiveSkill : BaseActiveSkill 
{
	public override void SetProperties (PlayerPawn owner, int skillId)
	{
		base.SetProperties (owner, skillId);

		float healPercentage = (float)DBManager.Instance.GetActiveSkill(skillId) ["hp_recover_percentage"].Number;

		owner.SetupHealHelper (healPercentage);
	}

	public override void ActivateSkill ()
	{
		owner.HealState (true);
	}

	public override void DeactivateSkill ()
	{
		owner.HealState (false);
	}
}

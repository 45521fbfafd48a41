/*
 * Passes a damage multiplier from the skill data to the owner's wall-hit modifier at setup, then
 * enables or disables that modifier with the skill.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class DamageUpWallHitActiveSkill : BaseActiveSkill 
{
	public override void SetProperties (PlayerPawn owner, int skillId)
	{
		base.SetProperties (owner, skillId);
		float multiplier = (float)DBManager.Instance.GetActiveSkill (skillId) ["damage_increase_multiplier"].Number;
		owner.SetupWallHitModifier (multiplier);
	}

	public override void ActivateSkill ()
	{
		owner.ActivateWallHitModifier ();
	}

	public override void DeactivateSkill ()
	{
		owner.DeactivateWallHitModifier ();
	}
}

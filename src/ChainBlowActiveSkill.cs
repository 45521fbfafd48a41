/*
 * Reads chain-blow values from the skill's database entry and hands them to the owner's chain-blow
 * helper, which ActivateSkill and DeactivateSkill then switch on and off.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class ChainBlowActiveSkill : BaseActiveSkill 
{
	public override void SetProperties (PlayerPawn owner, int skillId)
	{
		base.SetProperties (owner, skillId);

		JSONValue data = DBManager.Instance.GetActiveSkill (skillId);

		int attackId = (int)data.Obj ["finish_attack_id"].Number;
		int totalAttack = (int)data.Obj ["attack_combo"].Number;
		// Fixed here, not read from the skill data.
		float delayBetweenAttacks = 0.1f;
		float damageMultiplier = (float)data.Obj ["attack_damage_multiplier"].Number;

		owner.SetupChainBlowHelper (totalAttack, delayBetweenAttacks, damageMultiplier, attackId);
	}

	public override void ActivateSkill ()
	{
		owner.ChainBlowState (true);
	}

	public override void DeactivateSkill ()
	{
		owner.ChainBlowState (false);
	}
}

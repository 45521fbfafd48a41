/*
 * Builds strike settings from the skill and its finishing attack's data and hands them to the
 * owner's strike helper, which the skill toggles on and off.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class StrikeActiveSkill : BaseActiveSkill 
{
	public override void SetProperties (PlayerPawn owner, int skillId)
	{
		base.SetProperties (owner, skillId);
		
		JSONValue data = DBManager.Instance.GetActiveSkill (skillId);
		
		int attackId = (int)data.Obj ["finish_attack_id"].Number;
		JSONObject attackData = DBManager.Instance.GetAttackData (attackId);

		// Total hits are shots times bullets per shot, so 3 shots of 2 bullets give 6.
		int totalAttack = (int)attackData ["total_shot"].Number * (int)attackData ["total_bullet_per_shot"].Number;
		float delayBetweenAttacks = (float)attackData ["delay_between_shots"].Number;
		float damageMultiplier = (float)data.Obj ["attack_damage_multiplier"].Number;
		
		owner.SetupStrikeHelper (totalAttack, delayBetweenAttacks, damageMultiplier, attackId);
	}
	
	public override void ActivateSkill ()
	{
		owner.StrikeState (true);
	}
	
	public override void DeactivateSkill ()
	{
		owner.StrikeState (false);
	}
}

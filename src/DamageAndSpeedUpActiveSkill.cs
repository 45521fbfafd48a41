/*
 * Raises the owner's damage and speed together with multipliers read from the skill data, and
 * resets both on deactivation.
 */
using UnityEngine;

public class DamageAndSpeedUpActiveSkill : BaseActiveSkill 
{
	private float damageModifier, speedModifier;
	
	public override void SetProperties (PlayerPawn owner, int skillId)
	{
		base.SetProperties (owner, skillId);
		
		damageModifier = (float)DBManager.Instance.GetActiveSkill(skillId) ["damage_increase_multiplier"].Number;
		speedModifier = (float)DBManager.Instance.GetActiveSkill(skillId) ["speed_increase_multiplier"].Number;
	}
	
	public override void ActivateSkill ()
	{
		// Both changes pass 1 as their second argument, the same value the single-stat damage and
		// speed skills use.
		owner.ChangeDamageModifier (damageModifier, 1);
		owner.ChangeVelocityModifier (speedModifier, 1);
	}
	
	public override void DeactivateSkill ()
	{
		owner.ResetDamageModifier ();
		owner.ResetVelocityModifier ();
	}
}

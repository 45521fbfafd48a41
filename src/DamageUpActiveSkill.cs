/*
 * Multiplies the owner's damage by a value from the skill data while active and resets it on
 * deactivation.
 */
using UnityEngine;

public class DamageUpActiveSkill : BaseActiveSkill 
{
	/// <summary>
	/// Protected so that subclasses can reuse it.
	/// </summary>
	protected float damageModifier;
	
	public override void SetProperties (PlayerPawn owner, int skillId)
	{
		base.SetProperties (owner, skillId);
		damageModifier = (float)DBManager.Instance.GetActiveSkill (skillId) ["damage_increase_multiplier"].Number;
	}
	
	public override void ActivateSkill ()
	{
		owner.ChangeDamageModifier (damageModifier, 1);
	}
	
	public override void DeactivateSkill ()
	{
		owner.ResetDamageModifier ();
	}
}

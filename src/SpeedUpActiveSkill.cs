/*
 * Multiplies the owner's velocity by a value from the skill data while active and resets it on
 * deactivation.
 */
using UnityEngine;

public class SpeedUpActiveSkill : BaseActiveSkill 
{
	private float speedModifier;
	
	public override void SetProperties (PlayerPawn owner, int skillId)
	{
		base.SetProperties (owner, skillId);
		
		speedModifier = (float)DBManager.Instance.GetActiveSkill(skillId) ["speed_increase_multiplier"].Number;
	}
	
	public override void ActivateSkill ()
	{
		owner.ChangeVelocityModifier (speedModifier, 1);
	}
	
	public override void DeactivateSkill ()
	{
		owner.ResetVelocityModifier ();
	}
}

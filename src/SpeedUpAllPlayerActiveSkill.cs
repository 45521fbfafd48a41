/*
 * Adds a speed setup for the owner's pawn affector, which is switched on and off alongside the
 * owner's own speed boost.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class SpeedUpAllPlayerActiveSkill : SpeedUpActiveSkill 
{
	public override void SetProperties (PlayerPawn owner, int skillId)
	{
		base.SetProperties (owner, skillId);

		var data = DBManager.Instance.GetActiveSkill (skillId);

		owner.SetupPawnAffectorSpeed ((float)data ["speed_increase_multiplier"].Number, (int)data ["turn_last"].Number);
	}
	
	public override void ActivateSkill ()
	{
		base.ActivateSkill ();
		owner.AffectorState (true);
	}
	
	public override void DeactivateSkill ()
	{
		base.DeactivateSkill ();
		owner.AffectorState (false);
	}
	
	/// <summary>
	/// Resets only the owner's velocity, so the affector stays on after the skill is used.
	/// </summary>
	public override void UsedSkill ()
	{
		base.DeactivateSkill ();
	}
}

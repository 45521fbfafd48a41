/*
 * Gives the owner damage mitigation for a number of turns read from the skill data.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class DamageMitigationActiveSkill : BaseActiveSkill 
{
	private float damageMitigationPercentage;
	private int turn;

	public override void SetProperties (PlayerPawn owner, int skillId)
	{
		base.SetProperties (owner, skillId);
		damageMitigationPercentage = (float)DBManager.Instance.GetActiveSkill (skillId) ["damage_mitigate_percentage"].Number;
		turn = (int)DBManager.Instance.GetActiveSkill (skillId) ["turn_last"].Number;
	}
	
	public override void ActivateSkill ()
	{
		owner.ChangeDamageMitigationPercentage (damageMitigationPercentage, turn);
	}
	
	public override void DeactivateSkill ()
	{ 
		owner.ResetDamageMitigationPercentage ();
	}
	
	/// <summary>
	/// Left empty so that using the skill does not deactivate it, and the mitigation is cleared
	/// only by an explicit DeactivateSkill call.
	/// </summary>
	public override void UsedSkill ()
	{
	}
}

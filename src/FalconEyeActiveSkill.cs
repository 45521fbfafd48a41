/*
 * Shows the boss weaknesses through TurnManager while active and hides them again on deactivation,
 * and it reads no skill data.
 */
using UnityEngine;

public class FalconEyeActiveSkill : BaseActiveSkill 
{
	public override void SetProperties (PlayerPawn owner, int skillId)
	{
		base.SetProperties (owner, skillId);
	}
	
	public override void ActivateSkill ()
	{
		TurnManager.Instance.ShowAllWeaknessesOnBoss ();
	}
	
	public override void DeactivateSkill ()
	{
		TurnManager.Instance.HideAllWeaknessesOnBoss();
	}
}

/*
 * Gives the owner the enemy-countdown increase from the skill's add_enemy_cd value at setup, then
 * enables or disables that owner-side effect with the skill.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class EnemyAttackCountdownIncreaseActiveSkill : BaseActiveSkill 
{
	public override void SetProperties (PlayerPawn owner, int skillId)
	{
		base.SetProperties (owner, skillId);
		owner.SetupEnemyAttackCountdownIncrease ((int)DBManager.Instance.GetActiveSkill (skillId) ["add_enemy_cd"].Number);
	}

	public override void ActivateSkill ()
	{
		owner.EnableEnemyAttackCountdownSkill ();
	}

	public override void DeactivateSkill ()
	{
		owner.DisableEnemyAttackCountdownSkill ();
	}
}

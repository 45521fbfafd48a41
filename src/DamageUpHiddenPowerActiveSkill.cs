/*
 * Scales the damage boost with the player's missing health, using damageModifier as a divisor.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class DamageUpHiddenPowerActiveSkill : DamageUpActiveSkill 
{
	public override void ActivateSkill ()
	{
		int missingHealth = PlayerHealth.Instance.maxPlayerHealth - PlayerHealth.Instance.playerHealth;
		float missingHealthPercentage = ((float)missingHealth/(float)PlayerHealth.Instance.maxPlayerHealth) * 100f;
		// With max 100 and health 40, the player is missing 60%, and a damageModifier of 20 gives
		// a multiplier of 3.00, rounded to two decimals.
		float damageMultiplier = float.Parse((missingHealthPercentage/ damageModifier).ToString("f2"));
		Debug.Log (damageMultiplier);
		owner.ChangeDamageModifier (damageMultiplier, 1);
	}
}

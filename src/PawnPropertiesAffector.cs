/*
 * Applies stored speed and damage modifiers to other players whose colliders enter its trigger,
 * skipping the owner. Each effect is configured separately, and a turn count of zero or less
 * leaves that effect unapplied.
 */
using UnityEngine;

public class PawnPropertiesAffector : MonoBehaviour 
{
	//attack affector
	private float damageModifier;
	private int damageModifierTurnActive;
	
	//velocity affector
	private float speedModifier;
	private int speedModifierTurnActive;

	private PlayerPawn owner;

	public void SetupOwner (PlayerPawn owner)
	{
		this.owner = owner;
	}
	
	public void SetupDamageAffector (float damageModifier, int damageModifierTurnActive)
	{
		this.damageModifier = damageModifier;
		this.damageModifierTurnActive = damageModifierTurnActive;
	}
	
	public void SetupSpeedAffector (float speedModifier, int speedModifierTurnActive)
	{
		this.speedModifier = speedModifier;
		this.speedModifierTurnActive = speedModifierTurnActive;
	}

	void OnTriggerEnter (Collider c)
	{
		PlayerPawn player = c.GetComponent<PlayerPawn> ();

		// Non-player colliders return null from GetComponent, so they are ignored here too.
		if (player == owner || player == null)
		{
			return;
		}

		// The turn count is also passed on as the effect's duration.
		if (speedModifierTurnActive > 0)
			player.ChangeExternalSpeedModifier (speedModifier, speedModifierTurnActive);
		
		if (damageModifierTurnActive > 0)
			player.ChangeExternalDamageModifier (damageModifier, damageModifierTurnActive);
	}
}

/*
 * Restores shared player health when a Player-tagged collider enters its sphere.
 */
using UnityEngine;

public class HealPlayerHelper : MonoBehaviour 
{
	public PlayerPawn owner;
	public float healPercentage;

	public void SetupHealHelper (PlayerPawn owner, float colliderRadius, float healPercentage)
	{
		this.owner = owner;
		(collider as SphereCollider).radius = colliderRadius;
		this.healPercentage = healPercentage;
	}

	void OnTriggerEnter (Collider c)
	{
		if (c.CompareTag ("Player"))
		{
			// Uses the entering pawn's health, rounded up, so a health of 250 at 0.1 restores 25.
			PlayerHealth.Instance.RestorePlayerHealth (Mathf.CeilToInt(c.GetComponent<PlayerPawn>().health * healPercentage));
		}
	}
}

/*
 * Hits each collider entering its sphere once per activation, using a BaseAttack built from the
 * finishing attack. SetupStrike adds that BaseAttack on first use and then reuses it, fixing its
 * damage from the owner's attack at setup time. Disabling clears the hit list, so the next
 * activation can strike the same targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class StrikeHelper : MonoBehaviour 
{
	private PlayerPawn owner;
	private int totalAttack = 1;
	private int finishAttackId = Constants.defaultId;
	private float delayBetweenAttacks;
	private float damageMultiplier;
	
	private bool isTriggered = false;
	private List<int> collidedList = new List<int>();

	private BaseAttack attack;

	void OnDisable ()
	{
		isTriggered = false;
		collidedList.Clear ();
	}

	public void SetupStrike (PlayerPawn owner, float colliderRadius, int totalAttack, float delayBetweenAttacks, float damageMultiplier, int finishAttackId)
	{
		this.owner = owner;
		(collider as SphereCollider).radius = colliderRadius;
		this.totalAttack = totalAttack;
		this.delayBetweenAttacks = delayBetweenAttacks;
		this.damageMultiplier = damageMultiplier;
		this.finishAttackId = finishAttackId;

		if (attack == null)
		{
			attack = gameObject.AddComponent<BaseAttack>();
		}

		attack.SetupAttackInfo (finishAttackId);
		attack.SetAttackInfoDamage (Mathf.CeilToInt(owner.GetAttackDamage () * damageMultiplier));
		attack.SetElement (owner.pawnElement);
	}
	
	void OnTriggerEnter (Collider c)
	{
		Debug.Log ("STRIKE TRIGGER");
		// Each collider is struck once, tracked by its instance ID, and SlowField colliders are
		// skipped.
		if (collidedList.Contains(c.GetInstanceID ()) || c.gameObject.CompareTag ("SlowField"))
		{
			return;
		}
		collidedList.Add (c.GetInstanceID ());
		
		gameObject.SetActive (true);
		TurnManager.Instance.AddToAdditionalTimer (attack.attackInfo.bulletLifetime);
		attack.Attack (c.gameObject.transform);
	}
	
	public float AttackDuration
	{
		// For example, 4 attacks 0.2 s apart give (0.2 + 0.5) × 4 = 2.8.
		get {return (delayBetweenAttacks + 0.5f) * totalAttack; }
	}
}

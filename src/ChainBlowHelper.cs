/*
 * Runs a single chain attack when the owner's trigger sphere first touches a collider.
 * SetupChainBlow must run before the object is enabled, because OnEnable reads owner and
 * damageMultiplier to take an attack source from the pool and prime it. The first qualifying
 * trigger then stops the owner and starts that attack on the hit collider.
 */
using UnityEngine;

public class ChainBlowHelper : MonoBehaviour 
{
	private PlayerPawn owner;
	private int totalAttack = 1;
	private int finishAttackId = Constants.defaultId;
	private float delayBetweenAttacks;
	private float damageMultiplier;
	
	private bool isTriggered = false;

	private AutonomousAttack attackSource;

	// Use this for initialization
	void OnEnable ()
	{
		isTriggered = false;
		attackSource = ItemPoolManager.Instance.UseAttackSource ();
		attackSource.gameObject.layer = owner.gameObject.layer;

		// Damage rounds up: an attack of 10 times a multiplier of 1.25 gives 12.5, so 13.
		attackSource.SetupAttack (Mathf.CeilToInt (owner.GetAttackDamage()*damageMultiplier), totalAttack, delayBetweenAttacks, owner.pawnElement, finishAttackId, this.transform.parent.gameObject.layer, this.transform.parent.gameObject.tag);
	}

	public void SetupChainBlow (PlayerPawn owner, float colliderRadius, int totalAttack, float delayBetweenAttacks, float damageMultiplier, int finishAttackId)
	{
		this.owner = owner;
		(collider as SphereCollider).radius = colliderRadius;
		this.totalAttack = totalAttack;
		this.delayBetweenAttacks = delayBetweenAttacks;
		this.finishAttackId = finishAttackId;
		this.damageMultiplier = damageMultiplier;
	}

	void OnTriggerEnter (Collider c)
	{
		Debug.Log ("CHAIN TRIGGER");
		// isTriggered allows one hit per enable, and SlowField colliders are ignored.
		if (isTriggered || c.gameObject.CompareTag ("SlowField"))
		{
			return;
		}

		isTriggered = true;
		owner.StopPawn ();

		attackSource.gameObject.SetActive (true);
		attackSource.SetupEnemy (c.GetComponent<BasePawn> (), this.transform.position);
		
		DoAttack (c.transform.position, c.gameObject.GetComponent<BoxCollider>().size);
	}
	
	void DoAttack (Vector3 pos, Vector3 size)
	{
		attackSource.StartAttack (pos, size);
	}
}

/*
 * Resolves what happens when a player pawn's attack trigger touches another collider. Enemy,
 * shield and weakness hits take damage, may have the enemy attack countdown raised, and add to the
 * combo. Ally hits either knock the ally away and fire its reactive skill or, in bounce mode,
 * launch the ally and arm its own attack. The setters configure damage, multipliers and modes, and
 * OnTriggerEnter reads them on each contact. Pawns whose countdown was raised and allies that were
 * armed are kept in lists, so ResetSavedCollidedPawn and ResetSavedBounceAlly can clear their
 * flags and restore their state later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerTriggerAttack : MonoBehaviour
{
	public string hitEffectName = "Hit_Penetrate";
	public PlayerPawn owner;
	private int attackDamage = 10;
	private float attackMultiplier = 1f;
	private float externalAttackMultiplier = 1f;

	/// <summary>
	/// OnTriggerEnter checks this after the name filter; while it is false, contacts only react to
	/// slow fields.
	/// </summary>
	public bool canAttack;
    private bool isEnemyAttackCountdownToIncrease;
    private int enemyAttackCountdownIncrement;
    /// <summary>
    /// Pawns whose IsAlreadyIncreasedCD flag was set by this trigger, kept so
    /// ResetSavedCollidedPawn can clear the flag again.
    /// </summary>
    private List<BasePawn> mSavedCollidedPawn = new List<BasePawn>();

    /// <summary>
    /// Damage bonus per wall hit; each AddCurrentWallHit adds wallHitMultiplier to the damage
    /// factor until ResetCurrentWallHit.
    /// </summary>
    private float wallHitMultiplier;
    private int currentWallHit;

    public GameObject slowPE;
	private DmgMultiplier mDmgMultiplier;
    private float mHitWeaknessMultiplier = 1f;
    private bool isShieldBreaker;
    private bool mIsWeaknessMultiplier;

    /// <summary>
    /// Bounces Ally.
    /// (from Leader's ex only)
    /// </summary>
    private bool isBounceAllyOnHit;
    /// <summary>
    /// Trigger Ally's reactive skill.
    /// </summary>
    private bool isBounceAllyTriggerOwnReactive;
    /// <summary>
    /// Allies armed in bounce mode, kept so ResetSavedBounceAlly can disarm them and restore their
    /// layer.
    /// </summary>
    private List<PlayerPawn> mSavedBounceAlly = new List<PlayerPawn>();

    public void SetAttackValue (int attackDamage)
	{
		this.attackDamage = attackDamage;
	}

	public void SetAttackMultiplier(float attackMultiplier)
	{
		this.attackMultiplier = attackMultiplier;
	}

	public void SetExternalAttackMultiplier(float attackMultiplier)
	{
		this.externalAttackMultiplier = attackMultiplier;
	}

    public void SetupEnemyAttackCountdownIncrease(int amountToIncrease)
    {
        this.enemyAttackCountdownIncrement = amountToIncrease;
    }

    public void ChangeAttackCountdownStatus(bool status)
    {
        this.isEnemyAttackCountdownToIncrease = status;
    }

    public void AssignWallHitModifier(float modifier)
    {
        this.wallHitMultiplier = modifier;
    }

    public void AddCurrentWallHit()
    {
        this.currentWallHit++;
    }

    public void ResetCurrentWallHit()
    {
        this.currentWallHit = 0;
    }

    /// <summary>
    /// Clears the countdown flag on every saved enemy or wall damage shield, then empties the list,
    /// so later contacts can raise their countdown again.
    /// </summary>
    public void ResetSavedCollidedPawn()
    {
        int count = mSavedCollidedPawn.Count;
        for (int i = 0; i < count; ++i)
        {
            if(mSavedCollidedPawn[i] is EnemyPawn)
            {
                (mSavedCollidedPawn[i] as EnemyPawn).IsAlreadyIncreasedCD = false;
            }
            else if(mSavedCollidedPawn[i] is WallDamageShieldPawn)
            {
                (mSavedCollidedPawn[i] as WallDamageShieldPawn).IsAlreadyIncreasedCD = false;
            }
        }
        this.mSavedCollidedPawn.Clear();
    }

    public void SetShieldBreaker(bool status)
    {
        this.isShieldBreaker = status;
    }

    public void SetWeaknessMultiplier(bool status, float multiplier)
    {
        this.mIsWeaknessMultiplier = status;
        this.mHitWeaknessMultiplier = multiplier;
    }

    public void SetAllyBounce(bool status, bool isReactive)
    {
        this.isBounceAllyOnHit = status;
        this.isBounceAllyTriggerOwnReactive = isReactive;
    }

    /// <summary>
    /// Undoes bounce mode on each saved ally: disarms the trigger or the collider that matches its
    /// penetrate mode, disables its trigger collider and puts it back on the Player layer.
    /// </summary>
    public void ResetSavedBounceAlly()
    {
        int count = mSavedBounceAlly.Count;
        for (int i = 0; i < count; ++i)
        {
            if (mSavedBounceAlly[i].IsPenetrate)
            {
                mSavedBounceAlly[i].attackTrigger.canAttack = false;
            }
            else if (!mSavedBounceAlly[i].IsPenetrate)
            {
                mSavedBounceAlly[i].attackCollider.canAttack = false;
            }
            mSavedBounceAlly[i].attackTrigger.collider.enabled = false;
            mSavedBounceAlly[i].gameObject.layer = LayerMask.NameToLayer("Player");
        }

        this.mSavedBounceAlly.Clear();
    }
	
	IEnumerator SlowDown()
	{ /* From Veteran's Ex Gauge */
        Debug.Log("SLOOOOOW");

        // Once a slowdown has been applied, Random.Range(0, 11) gives 0 to 10, so 7 of 11 calls
        // stop here and only 4 in 11 go on.
        if (BattleManager.Instance.isWeaknessHitSlowdownApplied && UnityEngine.Random.Range(0, 11) < 7)
        {
            yield break;
        }

        // A time scale below 1 means a slowdown is already running, so this call leaves time
        // alone.
        if (Time.timeScale < 1f)
        {
            yield break;
        }
		BattleManager.Instance.isWeaknessHitSlowdownApplied = true;
		Time.timeScale = BattleManager.Instance.timeScaleSlowdownValue;
		// The wait uses real seconds because the lowered timeScale would stretch a scaled wait.
		yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (BattleManager.Instance.timeScaleSlowdownDuration));
		Time.timeScale = 1f;
	}

	void OnTriggerEnter (Collider c)
	{		
		if (c.gameObject.CompareTag("SlowField"))
        {
			slowPE.SetActive (true);
            Debug.Log("SLOW FIELD");
        }

		// Colliders whose names contain none of Player, Enemy or Shield are ignored; the slow
		// field check above still runs for them.
		if (!(c.name.Contains ("Player") || c.name.Contains ("Enemy") || c.name.Contains("Shield")))
		{
			return;
		}

        if (!this.canAttack)
        {
            return;
        }

        if (c.CompareTag("Enemy") || c.CompareTag("Shield") || c.CompareTag("Weakness"))
        {
            BasePawn pawn = c.gameObject.GetComponent<BasePawn>();

            if (isEnemyAttackCountdownToIncrease)
            {
                if (c.gameObject.CompareTag("Enemy"))
                {
                    // Each enemy's countdown is raised at most once until ResetSavedCollidedPawn
                    // clears the flag, however often the trigger touches it.
                    if (!(pawn as EnemyPawn).IsAlreadyIncreasedCD)
                    {
                        (pawn as EnemyPawn).AddEnemyAttackCountdown(enemyAttackCountdownIncrement);

                        (pawn as EnemyPawn).IsAlreadyIncreasedCD = true;

                        this.mSavedCollidedPawn.Add(pawn as EnemyPawn);

                        ItemPoolManager.Instance.UseSpiritSealActiveSkill(c.transform.position);
                    }
                }
                else if (c.gameObject.CompareTag("Weakness"))
                {
                    // The weakness pawn's owner enemy takes the countdown and the flag, so hitting
                    // both the body and its weakness raises the countdown once.
                    EnemyPawn enemyPawn = c.gameObject.GetComponent<EnemyWeaknessPawn>().owner;

                    if (!enemyPawn.IsAlreadyIncreasedCD)
                    {
                        enemyPawn.AddEnemyAttackCountdown(enemyAttackCountdownIncrement);

                        enemyPawn.IsAlreadyIncreasedCD = true;

                        this.mSavedCollidedPawn.Add(enemyPawn);

                        ItemPoolManager.Instance.UseSpiritSealActiveSkill(enemyPawn.transform.position);
                    }
                }
                else if (c.gameObject.CompareTag("Shield"))
                {
                    // Only wall damage shields take the countdown; other shields still take damage
                    // below.
                    if (pawn is WallDamageShieldPawn)
                    {
                        if (!(pawn as WallDamageShieldPawn).IsAlreadyIncreasedCD)
                        {
                            (pawn as WallDamageShieldPawn).AddEnemyAttackCountdown(enemyAttackCountdownIncrement);

                            (pawn as WallDamageShieldPawn).IsAlreadyIncreasedCD = true;

                            this.mSavedCollidedPawn.Add(pawn as WallDamageShieldPawn);

                            ItemPoolManager.Instance.UseSpiritSealActiveSkill(c.transform.position);
                        }
                    }
                }
            }

            // Unity's bool conversion skips the animation and the damage when the collider has no
            // BasePawn component.
            if (pawn)
            {
                pawn.PlayHitAnimation();
                // A shield breaker deals the shield's whole maxHealth instead of normal damage.
                if (isShieldBreaker && c.gameObject.CompareTag("Shield"))
                {
                    ShieldBreak(c, pawn);
                }
                else
                {                    
                    float damageMultiplier = this.attackMultiplier;
                    // On a weakness, mHitWeaknessMultiplier replaces attackMultiplier rather than
                    // multiplying it.
                    if (c.CompareTag("Weakness") && mIsWeaknessMultiplier)
                    {
                        damageMultiplier = mHitWeaknessMultiplier;
                        Debug.Log("Weakness Multiplier : " + damageMultiplier);
                    }

                    if (owner.IsDmgMultiplierSkill)
                    {
						// The owner's DmgMultiplier is looked up on first use and cached.
						if(mDmgMultiplier == null)
                        {
                            mDmgMultiplier = this.owner.GetComponent<DmgMultiplier>();
                        }
                        // Example: attackDamage 10, damageMultiplier 1.5, external 1,
                        // currentWallHit 2, wallHitMultiplier 0.25 gives 10 * 1.5 * 1 * (1 + 0.5)
                        // = 22.5, truncated to 22. This call also passes the owner's strong race
                        // and element lists.
                        pawn.ApplyDamage((int)(this.attackDamage * damageMultiplier * this.externalAttackMultiplier * (1f + (this.currentWallHit * this.wallHitMultiplier))), this.owner.pawnElement, 1f, mDmgMultiplier.strongRaceList, mDmgMultiplier.strongElemList);
                    }
                    else
                    {
                        pawn.ApplyDamage((int)(this.attackDamage * damageMultiplier * this.externalAttackMultiplier * (1f + (this.currentWallHit * this.wallHitMultiplier))), this.owner.pawnElement);
                    }                    
                }
            }

            if (owner)
            {
                owner.SlowPawn();

                // For a penetrating owner, the pierce effect and the pooled effect named by
                // hitEffectName appear at the hit collider's position, using this trigger's
                // rotation.
                if (owner.IsPenetrate)
                {
                    NGUIHitEffectManager.Instance.ShowPierceEffect(c.transform.position);
                    ItemPoolManager.Instance.UseItem(this.hitEffectName, c.transform.position, transform.eulerAngles);
                }
            }

            // Add hit to combo count.
            BattleManager.Instance.AddCombo();
        }
        else if (c.CompareTag("Player"))
        {
            c.gameObject.GetComponent<BasePawn>().PlayHitAnimation();
            PlayerPawn pawn = null;
            if(c.gameObject.GetComponent<PlayerPawn>() != null)
            {
                pawn = c.gameObject.GetComponent<PlayerPawn>();
            }

            // Outside bounce mode, the struck ally is pushed away from this trigger. An ally that
            // is in bounce mode itself gets a push of 8 added to its velocity. Any other ally has
            // its velocity replaced by a push of 6 and, unless immobilized, fires its reactive
            // skill.
            if (!isBounceAllyOnHit)
            {/* Has child ally */
                if (pawn.attackTrigger.isBounceAllyOnHit)
                {/* Ally is Leader ex */
                    c.gameObject.rigidbody.velocity += (c.transform.position - this.transform.position).normalized * 8;
                }
                else if (!pawn.attackTrigger.isBounceAllyOnHit)
                {/* Ally is not Leader ex */
                    c.gameObject.rigidbody.velocity = (c.transform.position - this.transform.position).normalized * 6;

                    if (!pawn.IsImmobilized)
                    {
                        c.gameObject.GetComponent<ReactiveSkill>().TriggerReactiveSkill();
                    }
                }
            }
            else if (isBounceAllyOnHit)
            {/* Leader ex - Bounce ally */
                // The ally leaves at this trigger's parent speed, in the direction away from this
                // trigger.
                float speed = this.transform.parent.rigidbody.velocity.magnitude;

                c.gameObject.rigidbody.velocity = (c.transform.position - this.transform.position).normalized * speed;
                // A penetrating ally is armed through its trigger, moved to the PlayerPenetrate
                // layer and given an enabled trigger collider; other allies are armed through
                // their attack collider.
                if (pawn.IsPenetrate)
                {
                    pawn.attackTrigger.canAttack = true;
                    pawn.gameObject.layer = LayerMask.NameToLayer("PlayerPenetrate");
                    pawn.attackTrigger.collider.enabled = true;
                }
                else if (!pawn.IsPenetrate)
                {
                    pawn.attackCollider.canAttack = true;
                }
                this.mSavedBounceAlly.Add(pawn);
                // The parent's ReactiveSkill ignores repeat calls until TurnManager raises
                // reduceAllyActiveSkillCountEvent, so several bounces in one turn fire it once.
                if (isBounceAllyTriggerOwnReactive)
                {
                    this.transform.parent.gameObject.GetComponent<ReactiveSkill>().TriggerReactiveSkill();
                }
            }
        }
    }

	/// <summary>
	/// Deals damage equal to the shield's maxHealth, read from NeutralShieldPawn when present,
	/// otherwise from WallDamageShieldPawn.
	/// </summary>
	private void ShieldBreak(Collider c, BasePawn pawn)
    {
        int damageToShield = 0;
        if (c.gameObject.GetComponent<NeutralShieldPawn>() != null)
        {
            damageToShield = c.gameObject.GetComponent<NeutralShieldPawn>().maxHealth;
        }
        else
        {
            damageToShield = c.gameObject.GetComponent<WallDamageShieldPawn>().maxHealth;
        }
        pawn.ApplyDamage(damageToShield);
        Debug.Log("SHIELD BREAK");
    }
}

/*
 * Turns a player pawn's physics collisions into combat results. While canAttack is set, hits on
 * objects tagged Enemy, Shield or Weakness deal scaled damage, add to the combo, slow the owner
 * and can push back enemy attack countdowns; otherwise only Barrier hits are handled. In both
 * modes a Barrier hit calls the owner's wall-hit modifier and, unless anti-wall-damage is on,
 * either hurts the owner through an offensive wall or just plays wall effects. The setter methods
 * configure damage, multipliers and skill flags before collisions arrive. Pawns whose countdown
 * was raised are remembered so ResetSavedCollidedPawn can later re-arm them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerColliderAttack : MonoBehaviour
{
    /// <summary>
    /// Supplies the element and damage-multiplier skill state for outgoing hits, and takes damage
    /// from offensive walls.
    /// </summary>
    public PlayerPawn owner;
    /// <summary>
    /// Chooses between attack mode, which handles enemies and barriers, and barrier-only mode.
    /// </summary>
    public bool canAttack;

    /// <summary>
    /// When true, the first hit on each enemy or damage shield adds enemyAttackCountdownIncrement
    /// to its attack countdown.
    /// </summary>
    private bool isEnemyAttackCountdownToIncrease = false;
    private int enemyAttackCountdownIncrement = 0;
    /// <summary>
    /// Combined with currentWallHit into the damage factor 1 + currentWallHit * wallHitMultiplier;
    /// for example, 2 wall hits at 0.25 give 1.5.
    /// </summary>
    private float wallHitMultiplier;
    private int currentWallHit;
    /// <summary>
    /// Fetched from the owner on the first hit made with the damage-multiplier skill, then reused.
    /// </summary>
    private DmgMultiplier mDmgMultiplier;
    private bool isShieldBreaker;
    private bool isAntiDmgWall;
    private bool mIsWeaknessMultiplier = false;

    private int attackDamage = 10;
    private float attackMultiplier = 1.0f;
    private float externalAttackMultiplier = 1.0f;

    public string hitEffectName = "Hit_Bounce";

    /// <summary>
    /// Pawns whose IsAlreadyIncreasedCD flag this component set, kept so the flag can be cleared
    /// later.
    /// </summary>
    List<BasePawn> mSavedCollidedPawn = new List<BasePawn>();
    /// <summary>
    /// On Weakness hits with mIsWeaknessMultiplier set, this value replaces attackMultiplier rather
    /// than stacking with it.
    /// </summary>
    float mHitWeaknessMultiplier = 1;

    public void SetAttackValue(int attackDamage)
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
        enemyAttackCountdownIncrement = amountToIncrease;
    }

    public void ChangeAttackCountdownStatus(bool status)
    {
        isEnemyAttackCountdownToIncrease = status;
    }

    public void AssignWallHitModifier(float modifier)
    {
        wallHitMultiplier = modifier;
    }

    /// <summary>
    /// Each call raises the wall-hit damage bonus by one step of wallHitMultiplier.
    /// </summary>
    public void AddCurrentWallHit()
    {
        currentWallHit += 1;
    }

    public void ResetCurrentWallHit()
    {
        currentWallHit = 0;
    }

    /// <summary>
    /// Clears the once-only countdown flag on every remembered pawn so that the next cycle can
    /// raise their countdowns again; the list is emptied only after the flags are reset.
    /// </summary>
    public void ResetSavedCollidedPawn()
    {
        for (int i = 0, j = mSavedCollidedPawn.Count; i < j; i++)
        {
            if (mSavedCollidedPawn[i] is EnemyPawn)
                (mSavedCollidedPawn[i] as EnemyPawn).IsAlreadyIncreasedCD = false;
            else if (mSavedCollidedPawn[i] is WallDamageShieldPawn)
                (mSavedCollidedPawn[i] as WallDamageShieldPawn).IsAlreadyIncreasedCD = false;
        }

        mSavedCollidedPawn.Clear();
    }

    public void SetShieldBreaker(bool status) {
        isShieldBreaker = status;
    }

    public void SetWeaknessMultiplier(bool status, float multiplier) {
        mIsWeaknessMultiplier = status;
        mHitWeaknessMultiplier = multiplier;
    }

    public void SetAntiWallDmg(bool status)
    {
        isAntiDmgWall = status;
    }

    /// <summary>
    /// The wait is counted in real seconds, because scaled time would stretch the wait by the
    /// slowed time scale before timeScale returns to 1.
    /// </summary>
    private IEnumerator SlowDown()
    {
        Debug.Log("SLOOOOOW");
        Time.timeScale = BattleManager.Instance.timeScaleSlowdownValue;
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(BattleManager.Instance.timeScaleSlowdownDuration));
        Time.timeScale = 1f;
    }

    void OnCollisionEnter(Collision c)
    {
        if (!canAttack)
        {
            if (c.gameObject.CompareTag("Barrier"))
            {
                owner.AddWallHitModifier();

                if (!isAntiDmgWall)
                {
                    WallStatus wall = c.gameObject.GetComponent<WallStatus>();
                    if (wall != null)
                    {
                        if (wall.IsOffensive)
                        {
                            owner.ApplyDamage(wall.Damage, wall.Element);
                            ItemPoolManager.Instance.UseWallFlameHitEffect(wall.Element, ((Vector2)c.contacts[0].point).GetVector3());
                            SoundManager.Instance.Play(SFX.BattleHitDamageWall);
                        }
                        else
                        {
                            ItemPoolManager.Instance.UseWallCollisionEffect(((Vector2)c.contacts[0].point).GetVector3());
                            SoundManager.Instance.Play(SFX.BattleHitWall);
                        }
                    }
                    else
                    {
                        ItemPoolManager.Instance.UseWallCollisionEffect(((Vector2)c.contacts[0].point).GetVector3());
                        SoundManager.Instance.Play(SFX.BattleHitWall);
                    }
                }
            }
        }
        else
        {
            // Only these three tags count as attackable; each one is expected to carry a BasePawn
            // component.
            if (c.gameObject.CompareTag("Enemy") || c.gameObject.CompareTag("Shield") || c.gameObject.CompareTag("Weakness"))
            {
                BasePawn pawn = c.gameObject.GetComponent<BasePawn>();
                pawn.PlayHitAnimation();
                SoundManager.Instance.Play(SFX.BattleBounceHit);
                // A shield breaker hitting a Shield uses ShieldBreak in place of the normal damage
                // formula, but the effect, combo, slowdown and countdown steps below still run.
                if (isShieldBreaker && c.gameObject.CompareTag("Shield"))
                {
                    ShieldBreak(c, pawn);
                }
                else
                {
                    float damageMultiplier = attackMultiplier;
                    if (c.gameObject.CompareTag("Weakness"))
                    {
                        if (mIsWeaknessMultiplier)
                        {
                            damageMultiplier = mHitWeaknessMultiplier;
                            Debug.Log("Weakness Multiplier : " + damageMultiplier);
                        }
                    }
                    else
                    {
                        // The bounce effect is shown for Enemy and Shield hits but not for
                        // Weakness hits.
                        NGUIHitEffectManager.Instance.ShowBounceEffect(c.contacts[0].point);
                    }
                    if (owner.IsDmgMultiplierSkill)
                    {
                        if (mDmgMultiplier == null)
                        {
                            mDmgMultiplier = owner.GetComponent<DmgMultiplier>();
                        }
                        // Example: attackDamage 10, damageMultiplier 1.5, external 1 and a wall
                        // factor of 1.5 give 22.5, which the int cast truncates to 22. The extra
                        // arguments pass the owner's strong race and element lists.
                        pawn.ApplyDamage((int)((attackDamage * damageMultiplier * externalAttackMultiplier) * (1 + (currentWallHit * wallHitMultiplier))), owner.pawnElement, 1d, mDmgMultiplier.strongRaceList, mDmgMultiplier.strongElemList);
                    }
                    else
                    {
                        pawn.ApplyDamage((int)((attackDamage * damageMultiplier * externalAttackMultiplier) * (1 + (currentWallHit * wallHitMultiplier))), owner.pawnElement);
                    }
                }
                
                ItemPoolManager.Instance.UseChainBlowEffect(((Vector2)c.contacts[0].point).GetVector3());

                BattleManager.Instance.AddCombo();
                if (owner)
                {
                    owner.SlowPawn();
                }

                // Countdown pushback applies only when enabled, and at most once per pawn until
                // ResetSavedCollidedPawn runs.
                if (isEnemyAttackCountdownToIncrease)
                {
                    // Among Shield hits, only WallDamageShieldPawn shields have their countdown
                    // raised.
                    if (c.gameObject.CompareTag("Shield"))
                    {
                        if (pawn is WallDamageShieldPawn && !(pawn as WallDamageShieldPawn).IsAlreadyIncreasedCD)
                        {
                            (pawn as WallDamageShieldPawn).AddEnemyAttackCountdown(enemyAttackCountdownIncrement);
                            (pawn as WallDamageShieldPawn).IsAlreadyIncreasedCD = true;

                            mSavedCollidedPawn.Add(pawn as WallDamageShieldPawn);

                            ItemPoolManager.Instance.UseSpiritSealActiveSkill(c.transform.position);
                        }
                    }
                    else
                    {
                        // A weak point is redirected to the enemy that owns it, so hitting both
                        // the weak point and the body raises that enemy's countdown only once.
                        if (pawn is EnemyWeaknessPawn)
                        {
                            pawn = (pawn as EnemyWeaknessPawn).owner;
                        }
                        if (!(pawn as EnemyPawn).IsAlreadyIncreasedCD)
                        {
                            (pawn as EnemyPawn).AddEnemyAttackCountdown(enemyAttackCountdownIncrement);
                            (pawn as EnemyPawn).IsAlreadyIncreasedCD = true;
                            mSavedCollidedPawn.Add(pawn as EnemyPawn);

                            ItemPoolManager.Instance.UseSpiritSealActiveSkill(c.transform.position);
                            Debug.Log("PLAYER COLLIDER ATTACK!!");
                        }
                    }
                }
            }
            else if (c.gameObject.CompareTag("Barrier"))
            {
                owner.AddWallHitModifier();

                if (!isAntiDmgWall)
                {
                    WallStatus wall = c.gameObject.GetComponent<WallStatus>();
                    if (wall != null)
                    {
                        if (wall.IsOffensive)
                        {
                            owner.ApplyDamage(wall.Damage, wall.Element);
                            ItemPoolManager.Instance.UseWallFlameHitEffect(wall.Element, ((Vector2)c.contacts[0].point).GetVector3());
                            SoundManager.Instance.Play(SFX.BattleHitDamageWall);
                        }
                        else
                        {
                            ItemPoolManager.Instance.UseWallCollisionEffect(((Vector2)c.contacts[0].point).GetVector3());
                            SoundManager.Instance.Play(SFX.BattleHitWall);
                        }
                    }
                    else
                    {
                        ItemPoolManager.Instance.UseWallCollisionEffect(((Vector2)c.contacts[0].point).GetVector3());
                        SoundManager.Instance.Play(SFX.BattleHitWall);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deals damage equal to the shield's maxHealth, read from NeutralShieldPawn if present,
    /// otherwise from WallDamageShieldPawn.
    /// </summary>
    private void ShieldBreak(Collision c, BasePawn pawn) {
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

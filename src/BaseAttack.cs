/*
 * Fires one configured attack as a coroutine. An AttackInfo holds the bullet type, shot counts,
 * angles, timing and damage. Setters adjust it, and a turn countdown (ReduceAttackTurnCount) or a
 * direct call starts Attack. HandleAttack picks targets by bullet type, spawns bullets through
 * ItemPoolManager shot by shot with delays, and scales damage by externalAttackMultiplier. For
 * Enemy-tagged objects it staggers the start and reports completion to TurnManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseAttack : MonoBehaviour, IAttack
{
    /// <summary>
    /// Subclasses set this field, along with bulletName and attackInfoName, in their Start before
    /// calling base.Start.
    /// </summary>
    protected int attackId;
    protected Elements element;
    /// <summary>
    /// When set through AssignLayer, this replaces gameObject.layer as the layer given to
    /// projectiles, lasers and lock-on bullets. When null, the object's own layer is used.
    /// </summary>
    protected int? assignedLayer;
    protected BasePawn pawn;
    public AttackInfo attackInfo = new AttackInfo();
    protected string attackInfoName = "attackInfo";
    protected string bulletName = "ProjectileBullet";
    /// <summary>
    /// Applied to damagePerBullet at spawn time and rounded to an int. For example, 10 damage with
    /// a multiplier of 1.5 gives 15, and 7 with 1.5 gives 10.5, which rounds to 10.
    /// </summary>
    protected float externalAttackMultiplier = 1.0f;

    protected virtual void Start()
    {
        pawn = GetComponent<BasePawn>();
    }

    /// <summary>
    /// The parameter hides the field of the same name, so the attackId field is not changed here.
    /// Only the existing attackInfo instance is handed to AttackInfoManager.
    /// </summary>
    public void SetupAttackInfo(int attackId)
    {
        AttackInfoManager.Instance.AssignAttackInfoData(attackId, attackInfo);
    }

    public void SetAttackInfoDamage(int attackDamage)
    {
        attackInfo.damagePerBullet = attackDamage;
    }

    public void SetAttackInfoTurnToActive(int turnToActive)
    {
        attackInfo.turnToActive = turnToActive;
        // Resets the countdown right away so the new turn count takes effect from this turn on.
        attackInfo.ResetCountdownToActive();
    }

    public void SetElement(Elements element)
    {
        this.element = element;
    }

    public void SetExternalAttackMultiplier(float attackMultiplier)
    {
        externalAttackMultiplier = attackMultiplier;
    }

    public void AssignLayer(int layer)
    {
        assignedLayer = layer;
    }

    /// <summary>
    /// Bumps TurnManager's enemy attack count before firing. HandleAttack calls
    /// ReduceEnemyIsAttackingCount at its end, but only for Enemy-tagged objects.
    /// </summary>
    public void EditorAttack()
    {
        TurnManager.Instance.AddEnemyAttacksCount();
        Attack();
    }

    public virtual void Attack()
    {
        // Restarts the turn countdown before firing, so the next automatic attack is a full
        // turnToActive away. The bullets themselves spawn over several frames inside the
        // coroutine.
        attackInfo.ResetCountdownToActive();
        
        StartCoroutine(HandleAttack());
    }

    /// <summary>
    /// Targeted variant. It does not reset the countdown, and it has an effect only when bulletType
    /// is Strike.
    /// </summary>
    public void Attack(Transform target)
    {
        StartCoroutine(HandleAttack(target));
    }

    protected IEnumerator HandleAttack(Transform target)
    {
        if (attackInfo.bulletType != BulletTypes.Strike)
        {
            yield break;
        }

        int objLayer;
        if(assignedLayer.HasValue)
        {
            objLayer = assignedLayer.Value;
        }
        else
        {
            objLayer = gameObject.layer;
        }

        HandleBulletSFX();

        // A Strike here always uses Elements.Normal, not this attack's element, and it does not
        // use the computed layer.
        ItemPoolManager.Instance.UseStrike(attackInfo.bulletName,
                                           target,
                                           Elements.Normal,
                                           Mathf.RoundToInt(attackInfo.damagePerBullet * externalAttackMultiplier),
                                           attackInfo.bulletLifetime);
    }

    protected virtual IEnumerator HandleAttack()
    {
        // This default (0, 5, 0) is replaced for projectiles and lasers inside the loop. For
        // LockOn it becomes the nearest target's world position, but it stays at the default when
        // no target is found.
        Vector3 fireAngle = new Vector3(0f, 5f);
        float attackAngle;
        List<Transform> targets = new List<Transform>();

        if (this.tag == "Enemy")
        {
            // Enemy attacks wait longer the more enemies are attacking. For example, with 3
            // attacking the wait is 1.05 seconds plus the initial delay constant.
            yield return new WaitForSeconds((TurnManager.Instance.totalEnemyAttacking * 0.35f) + Constants.initialDelaySequentialEnemyAttack);
        }

        int objLayer;
        if (assignedLayer.HasValue)
        {
            objLayer = assignedLayer.Value;
        }
        else
        {
            objLayer = gameObject.layer;
        }

        HandleBulletSFX();

        if (attackInfo.isShotDirectionRandom)
        {
            // Random start angle in degrees, from 0 to 359.
            attackAngle = Random.Range(0f, 359f);
        }
        else
        {
            attackAngle = attackInfo.shotDirectionAngle;
        }

        // Lock-on finds the nearest target by XY distance. Enemies check the player pawns.
        // Anything else checks both enemyPawns and wallDamageShieldPawns, and the nearest across
        // both lists wins.
        if (attackInfo.bulletType == BulletTypes.LockOn)
        {
            Transform nearestTransform = null;
            Transform targetTransform = null;
            float distance = float.MaxValue;
            float currentDistance = 0f;

            if (this.tag == "Enemy")
            {
                List<PlayerPawn> players = TurnManager.Instance.GetAllPlayerPawns();
                for (int i = 0; i < players.Count; i++)
                {
                    targetTransform = players[i].transform;
                    currentDistance = Mathf.Abs(targetTransform.position.DistanceXY(this.transform.position));
                    if (currentDistance < distance)
                    {
                        distance = currentDistance;
                        nearestTransform = targetTransform;
                    }
                }
            }
            else
            {
                if (TurnManager.Instance.enemyPawns.Count > 0 || TurnManager.Instance.wallDamageShieldPawns.Count > 0)
                {
                    for (int i = 0; i < TurnManager.Instance.enemyPawns.Count; i++)
                    {
                        targetTransform = TurnManager.Instance.enemyPawns[i].transform;
                        currentDistance = Mathf.Abs(targetTransform.position.DistanceXY(this.transform.position));
                        if (currentDistance < distance)
                        {
                            distance = currentDistance;
                            nearestTransform = targetTransform;
                        }
                    }

                    for (int i = 0; i < TurnManager.Instance.wallDamageShieldPawns.Count; i++)
                    {
                        targetTransform = TurnManager.Instance.wallDamageShieldPawns[i].transform;
                        currentDistance = Mathf.Abs(targetTransform.position.DistanceXY(this.transform.position));
                        if (currentDistance < distance)
                        {
                            distance = currentDistance;
                            nearestTransform = targetTransform;
                        }
                    }
                }
            }

            if (nearestTransform != null)
            {
                fireAngle = nearestTransform.position;
            }
        }
        else if (attackInfo.bulletType == BulletTypes.Strike)
        {
            if (this.tag == "Enemy")
            {
                // Works on a copy so that removing picked pawns does not change TurnManager's own
                // list.
                List<PlayerPawn> players = new List<PlayerPawn>(TurnManager.Instance.GetAllPlayerPawns());

                // When totalShot is greater than the number of pawns, each pawn is targeted once.
                // Otherwise totalShot distinct pawns are drawn at random, so with 3 players and
                // totalShot 3, all three are hit in a random order.
                if (attackInfo.totalShot > players.Count)
                {
                    foreach (PlayerPawn pawn in players)
                        targets.Add(pawn.transform);
                }
                else
                {
                    int index = 0;
                    for (int i = 0; i < attackInfo.totalShot; i++)
                    {
                        index = Random.Range(0, players.Count);
                        targets.Add(players[index].transform);
                        players.RemoveAt(index);
                    }
                }
            }
            else
            {
                List<EnemyPawn> enemyPawns = new List<EnemyPawn>(TurnManager.Instance.enemyPawns);

                if (attackInfo.totalShot > enemyPawns.Count)
                {
                    foreach (EnemyPawn pawn in enemyPawns)
                        targets.Add(pawn.transform);
                }
                else
                {
                    int index = 0;
                    for (int i = 0; i < attackInfo.totalShot; i++)
                    {
                        index = Random.Range(0, enemyPawns.Count);
                        targets.Add(enemyPawns[index].transform);
                        enemyPawns.RemoveAt(index);
                    }
                }
            }
        }

        // Fires totalShot shots of totalBulletPerShot bullets each, waiting delayBetweenShots
        // after every shot, including the last.
        for (int i = 0; i < attackInfo.totalShot; i++)
        {
            if (attackInfo.shotPattern == ShotPattern.Rotating)
            {
                // The rotation is added before each shot fires, so even the first shot is offset.
                // A start of 0 with rotationSpeed 10 fires at 10, 20, 30 and so on.
                attackAngle += attackInfo.rotationSpeed;
            }

            for (int j = 0; j < attackInfo.totalBulletPerShot; j++)
            {
                if (attackInfo.bulletType == BulletTypes.Projectile)
                {
                    // Bullets in one shot fan out from attackAngle. With angleBetweenBullets 22.5
                    // and 16 bullets, they fly at 0, 22.5, … up to 337.5.
                    fireAngle = new Vector3(0f, 0f, attackAngle + (j * attackInfo.angleBetweenBullets));

                    ItemPoolManager.Instance.UseProjectile(attackInfo.bulletName,
                                                                    this.transform.position,
                                                                    fireAngle,
                                                                    element,
                                                                    attackInfo.bulletLifetime,
                                                                    Mathf.RoundToInt(attackInfo.damagePerBullet * externalAttackMultiplier),
                                                                    attackInfo.bulletVelocity,
                                                                    objLayer);
                }
                else if (attackInfo.bulletType == BulletTypes.Laser)
                {
                    fireAngle = new Vector3(0f, 0f, attackAngle + (j * attackInfo.angleBetweenBullets));

                    ItemPoolManager.Instance.UseLaser(attackInfo.bulletName,
                                                      this.transform.position,
                                                      fireAngle,
                                                      element,
                                                      attackInfo.bulletLifetime,
                                                      Mathf.RoundToInt(attackInfo.damagePerBullet * externalAttackMultiplier),
                                                      objLayer);
                }
                else if (attackInfo.bulletType == BulletTypes.Explosive)
                {
                    // Each explosive spawns at a random offset within ±0.5 on x and y around the
                    // attacker. It is given the object's tag instead of a layer.
                    fireAngle = new Vector3(Random.Range(0f, 1f) - 0.5f, Random.Range(0f, 1f) - 0.5f, 0f);

                    ItemPoolManager.Instance.UseExplosive(attackInfo.bulletName,
                                                          this.transform.position + fireAngle,
                                                          element,
                                                          attackInfo.bulletLifetime,
                                                          Mathf.RoundToInt(attackInfo.damagePerBullet * externalAttackMultiplier),
                                                          this.gameObject.tag);
                }
                else if (attackInfo.bulletType == BulletTypes.LockOn)
                {
                    ItemPoolManager.Instance.UseLockOn(attackInfo.bulletName,
                                                                    this.transform.position,
                                                                    fireAngle,
                                                                    element,
                                                                    attackInfo.bulletLifetime,
                                                                    Mathf.RoundToInt(attackInfo.damagePerBullet * externalAttackMultiplier),
                                                                    attackInfo.bulletVelocity,
                                                                    GetBendFactor(j),
                                                                    objLayer);
                }
                else if (attackInfo.bulletType == BulletTypes.Strike)
                {
                    // Each Strike bullet uses up the front target. Once the list is empty, later
                    // Strike bullets spawn nothing, so the total number of strikes is capped by
                    // the number of targets chosen.
                    if (targets.Count > 0)
                    {
                        ItemPoolManager.Instance.UseStrike(attackInfo.bulletName,
                                                           targets[0],
                                                           Elements.Normal,
                                                           Mathf.RoundToInt(attackInfo.damagePerBullet * externalAttackMultiplier),
                                                           attackInfo.bulletLifetime);

                        targets.RemoveAt(0);
                    }
                }
            }

            yield return new WaitForSeconds(attackInfo.delayBetweenShots);
        }

        // Waits one bullet lifetime after the last shot before telling TurnManager that this enemy
        // has finished. This keeps the attack counted until its bullets expire.
        yield return new WaitForSeconds(attackInfo.bulletLifetime);

        if (this.tag == "Enemy")
        {
            TurnManager.Instance.ReduceEnemyIsAttackingCount();
        }
    }

    /// <summary>
    /// Index 0 gets no bend. An odd index i gets i × baseBendFactor, and an even index i gets (i −
    /// 1) × baseBendFactor. So bullets 1 and 2 both get 1×, and bullets 3 and 4 both get 3×.
    /// </summary>
    private float GetBendFactor(int index)
    {
        if (index == 0)
        {
            return 0f;
        }
        else
        {
            if (index % 2 == 0)
            {
                return (index - 1f) * Constants.baseBendFactor;
            }
            else
            {
                return index * Constants.baseBendFactor;
            }
        }
    }

    private void HandleBulletSFX()
    {
        // The Strike type has no case, so it plays no sound here.
        switch (attackInfo.bulletType)
        {
            case BulletTypes.Projectile:
                {
                    SoundManager.Instance.Play(SFX.ReactiveSkillProjectile);
                    break;
                }
            case BulletTypes.Laser:
                {
                    SoundManager.Instance.Play(SFX.ReactiveSkillLaser);
                    break;
                }
            case BulletTypes.Explosive:
                {
                    SoundManager.Instance.Play(SFX.ReactiveSkillExplosive);
                    break;
                }
            case BulletTypes.LockOn:
                {
                    SoundManager.Instance.Play(SFX.ReactiveSkillLockOn);
                    break;
                }
        }
    }

    public void IncreaseAttackTurnCount(int amountToIncrease)
    {
        // Pushes the next automatic attack further away by the given number of turns.
        attackInfo.countdownToActive += amountToIncrease;
    }

    /// <summary>
    /// Counts down one turn and returns true only when this call started an attack.
    /// </summary>
    public bool ReduceAttackTurnCount()
    {
        attackInfo.countdownToActive -= 1;

        // Fires only when the count lands exactly on 0. Attack itself resets the countdown for the
        // next cycle.
        if (attackInfo.countdownToActive == 0)
        {
            // An immobilized enemy loses this attack. The countdown restarts from full and nothing
            // fires.
            if (GetComponent<EnemyPawn>() != null && GetComponent<EnemyPawn>().IsImmobilized)
            {
                attackInfo.ResetCountdownToActive();
                return false;
            }
            Attack();
            return true;
        }

        return false;
    }

}

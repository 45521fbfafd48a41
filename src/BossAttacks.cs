/*
 * Concrete attack components. The middle classes fix attackInfo.bulletType after base.Start:
 * Explosive, Laser or LockOn. ProjectileAttack leaves bulletType as it is. Leaf classes set
 * attackId, bulletName and attackInfoName before calling up the Start chain. Their Attack and
 * HandleAttack overrides only forward to BaseAttack. WallDamageAttack replaces the coroutine with
 * a laser that claims a random wall, sweeps along its edge while it burns, and then reports the
 * attack as finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemySingleLaserAttack : LaserAttack
{
    protected override void Start()
    {
        // The fields are set before base.Start so they are already in place when the chain runs.
        // LaserAttack.Start then sets bulletType to Laser.
        attackId = 7;
        bulletName = "LaserBullet";
        attackInfoName = "EnemySingleLaser";
        base.Start();
    }
}

public class ExplosionLevel1Attack : ExplosiveAttack
{
    protected override void Start()
    {
        attackId = 4;
        bulletName = "ExplosiveBullet";
        attackInfoName = "ExplosionLevel1";
        base.Start();
    }
}

public class ExplosionLevel2Attack : ExplosiveAttack
{
    protected override void Start()
    {
        attackId = 9;
        bulletName = "ExplosiveBulletLv2";
        // Uses the same attackInfoName as level 1, but a different attackId and bullet name.
        attackInfoName = "ExplosionLevel1";
        base.Start();
    }
}

public class ExplosiveAttack : BaseAttack
{
    protected override void Start()
    {
        base.Start();
        // Set after base.Start, so the Explosive type replaces whatever bulletType attackInfo held
        // before.
        attackInfo.bulletType = BulletTypes.Explosive;
    }

    public override void Attack()
    {
        base.Attack();
    }

    override protected IEnumerator HandleAttack()
    {
        // Yields on the nested coroutine, so this override completes only when
        // BaseAttack.HandleAttack has finished.
        yield return StartCoroutine(base.HandleAttack());
    }
}

public class LaserAttack : BaseAttack
{
    protected override void Start()
    {
        base.Start();
        attackInfo.bulletType = BulletTypes.Laser;
    }

    public override void Attack()
    {
        base.Attack();
    }

    override protected IEnumerator HandleAttack()
    {
        yield return StartCoroutine(base.HandleAttack());
    }
}

public class LockOnAttack : BaseAttack
{
    protected override void Start()
    {
        base.Start();
        attackInfo.bulletType = BulletTypes.LockOn;
    }

    public override void Attack()
    {
        base.Attack();
    }

    override protected IEnumerator HandleAttack()
    {
        yield return StartCoroutine(base.HandleAttack());
    }
}

public class LockOnLevel1Attack : LockOnAttack
{
    protected override void Start()
    {
        attackId = 8;
        bulletName = "LockOnBullet";
        attackInfoName = "LockOnLevel1";
        base.Start();
    }
}

public class ProjectileAttack : BaseAttack
{
    /// <summary>
    /// No bulletType is set here, so the value already in attackInfo is used.
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }

    public override void Attack()
    {
        base.Attack();
    }

    protected override IEnumerator HandleAttack()
    {
        yield return StartCoroutine(base.HandleAttack());
    }
}

public class ShockWaveAttack : ProjectileAttack
{
    protected override void Start()
    {
        attackId = 6;
        attackInfoName = "ShockWave";
        base.Start();
    }
}

public class SingleLaserAttack : LaserAttack
{
    protected override void Start()
    {
        attackId = 2;
        bulletName = "LaserBullet";
        attackInfoName = "SingleLaser";
        base.Start();
    }
}

public class SixteenDirectionAttack : ProjectileAttack
{
    protected override void Start()
    {
        attackId = 1;
        attackInfoName = "SixteenDirection";
        base.Start();
    }
}

public class SixteenDirectionLv2Attack : ProjectileAttack
{
    protected override void Start()
    {
        attackId = 5;
        attackInfoName = "SixteenDirectionLv2";
        base.Start();
    }
}

public class SixteenDirectionLv3Attack : ProjectileAttack
{
    protected override void Start()
    {
        // Uses the same attackId and attackInfoName as SixteenDirectionLv2Attack.
        attackId = 5;
        attackInfoName = "SixteenDirectionLv2";
        base.Start();
    }
}

public class SpiralAttack : ProjectileAttack
{
    protected override void Start()
    {
        attackId = 3;
        attackInfoName = "Spiral";
        base.Start();
    }
}

/// <summary>
/// Replaces the bullet spread with a wall attack. It takes a pooled wall-damage bullet for its beam
/// and hit effect, and passes this attacker's instance id to NeutralizeSelective before claiming a
/// random unowned wall. The wall is armed with damagePerBullet and element. The beam grows from the
/// attacker to the edge's first point in 0.5 seconds, then sweeps to the second point over 2
/// seconds while the wall burns for 2 seconds.
/// </summary>
public class WallDamageAttack : BaseAttack
{
    protected override IEnumerator HandleAttack()
    {
        int ownerId = transform.GetInstanceID();
        WallDamageBullet bullet = ItemPoolManager.Instance.UseWallDamage(transform.position, element, 2.5f);
        LineRenderer laserEmitter = bullet.LaserEmitter;
        GameObject laserHitEffect = bullet.LaserHitEffect;

        WallManager.Instance.NeutralizeSelective(ownerId);
        WallStatus wall = WallManager.Instance.GetRandomUnOwnedWall();
        wall.SetOffensive(ownerId, attackInfo.damagePerBullet, element);

        Debug.Log("Lighting up wall: " + wall.Orientation.ToString());

        Edge wallEdge = wall.GetWallEdge();

        Vector3 initPoint = wallEdge.p1, velocity, endPoint = wallEdge.p2;
        float endTime = Time.time + 0.5f, startTime = Time.time;

        // The speed is distance / 0.5, so the beam tip reaches initPoint at 0.5 seconds. A wall
        // point 4 units away gives 8 units per second.
        velocity = (initPoint - this.transform.position).normalized * ((initPoint - this.transform.position).magnitude / 0.5f);
        startTime = Time.time;
        laserEmitter.SetPosition(0, transform.position);
        laserEmitter.SetPosition(1, transform.position);
        laserHitEffect.transform.position = this.transform.position;
        laserEmitter.gameObject.SetActive(true);
        laserHitEffect.SetActive(true);

        SoundManager.Instance.Play(SFX.DamageWallLaser);

        while (Time.time < endTime)
        {
            // Tracks time, not frames, so the beam keeps the same duration at any frame rate. The
            // last frame may fall short of initPoint.
            laserEmitter.SetPosition(1, transform.position + velocity * (Time.time - startTime));
            laserHitEffect.transform.position = this.transform.position + velocity * (Time.time - startTime);
            yield return null;
        }

        endTime = Time.time + 2f;

        // Same scheme along the edge: an edge 6 units long gives 3 units per second over 2
        // seconds.
        velocity = (endPoint - initPoint).normalized * ((endPoint - initPoint).magnitude / 2f);
        startTime = Time.time;

        // The burn time matches the 2-second sweep.
        wall.SetAblaze(2.0f);

        while (Time.time < endTime)
        {
            laserEmitter.SetPosition(1, initPoint + velocity * (Time.time - startTime));
            laserHitEffect.transform.position = initPoint + velocity * (Time.time - startTime);
            yield return null;
        }

        laserEmitter.gameObject.SetActive(false);
        laserHitEffect.SetActive(false);

        // Decrements TurnManager's count whatever this object's tag.
        TurnManager.Instance.ReduceEnemyIsAttackingCount();

    }
}

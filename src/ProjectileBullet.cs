/*
 * A physics-driven bullet. On enable, its rigidbody velocity is set along transform.right at the
 * given speed before the base setup runs. Before base damage is applied, lifeTime is set to zero.
 */
using UnityEngine;

public class ProjectileBullet : BaseBullet 
{
    public float velocity = 1.0f;

    protected override void OnEnable()
    {
        rigidbody.velocity = (transform.right.normalized * velocity);
        base.OnEnable();
    }

    public virtual void SetProperties(Elements element, float lifeTime, int damage, float velocity)
    {
        SetProperties(element, lifeTime, damage);
        this.velocity = velocity;
    }

    public override void DoDamage(Collider c)
    {
        lifeTime = 0;
        base.DoDamage(c);
    }
}

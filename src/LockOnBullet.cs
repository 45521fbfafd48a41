/*
 * A bullet that travels from where it is enabled to a stored target along a sideways curve, then
 * deactivates. The trip lasts distance divided by velocity. SetTarget and velocity must be set
 * before enabling, since OnEnable reads them. On a hit, base damage is applied and the object
 * deactivates, and disabling stops the movement coroutine.
 */
using UnityEngine;
using System.Collections;

public class LockOnBullet : BaseBullet 
{
    private Vector3 initialPosition;
	public Vector3 targetPosition;
	private float timeToTravel;
    private float initialDistance;
    private float currentDistance;
    private float bendFactor;
    private Vector3 bending;

    public float velocity;

    protected override void OnEnable()
    {
	    this.transform.LookAt2D(targetPosition);
        // transform.up after LookAt2D, scaled by bendFactor, gives the sideways offset used for
        // the curve.
        bending = this.transform.up * bendFactor;
        initialPosition = this.transform.position;
        // For example, a target 10 units away at velocity 5 takes 2 seconds.
        timeToTravel = (targetPosition - initialPosition).magnitude/velocity;
        StartCoroutine(TranslateBullet());
    }

    protected override void OnDisable()
    {
        StopAllCoroutines();
    }

    public void SetTarget(Vector3 targetPosition, float bendFactor)
    {
        this.targetPosition = targetPosition;
        this.bendFactor = bendFactor;
    }

    private IEnumerator TranslateBullet()
    {
        float t = 0;
        while(t <= timeToTravel)
        {
            Vector3 currentPos = Vector3.Lerp(initialPosition, targetPosition, t/timeToTravel);

            // The sine offset is 0 at both ends and reaches the full bend at the midpoint, where
            // sin(π/2) = 1.
            currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01(t / timeToTravel) * Mathf.PI);
            currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01(t / timeToTravel) * Mathf.PI);
            currentPos.z += bending.z * Mathf.Sin(Mathf.Clamp01(t / timeToTravel) * Mathf.PI);
            
            this.transform.position = currentPos;

            yield return null;
            // t advances only after each frame is drawn, so the first frame sits at the start and
            // the last one drawn is at or before timeToTravel.
            t += Time.deltaTime;
            
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// This overload also stores velocity, which OnEnable needs for the travel time.
    /// </summary>
    public virtual void SetProperties(Elements element, float lifeTime, int damage, float velocity)
    {
        SetProperties(element, lifeTime, damage);
        this.velocity = velocity;
    }

    public override void DoDamage(Collider c)
    {
        base.DoDamage(c);
        gameObject.SetActive(false);
    }
}

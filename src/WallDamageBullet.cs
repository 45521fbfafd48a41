/*
 * A bullet that uses the child object matching its element. SetupElementalBullet keeps the entry
 * whose bulletElement equals element, takes its LineRenderer and first child as the hit effect,
 * and deactivates every other entry. The results are exposed through two read-only properties.
 */
using UnityEngine;

public class WallDamageBullet : BaseBullet 
{
	private LineRenderer laserEmitter;
    private GameObject laserHitEffect;

    protected override void SetupElementalBullet()
    {
        for (int i = 0; i < elementBulletContainer.Count; i++)
        {
            // When several entries match, the last one wins; when none match, both fields keep
            // their previous values.
            if (element == elementBulletContainer[i].bulletElement)
            {
                laserEmitter = elementBulletContainer[i].bulletGO.GetComponent<LineRenderer>();
                // The matching bullet object needs at least one child, or GetChild(0) throws.
                laserHitEffect = elementBulletContainer[i].bulletGO.transform.GetChild(0).gameObject;
            }
            else
            {
                elementBulletContainer[i].bulletGO.SetActive(false);
            }
        }
    }

    public LineRenderer LaserEmitter
    {
        get { return laserEmitter; }
    }

    public GameObject LaserHitEffect
    {
        get{ return laserHitEffect; }
    }
}

/*
 * A bullet that hits a stored target after a delay. On enable, after the base setup, a coroutine
 * waits strikeDelay seconds, damages the target's collider, shakes the camera, and adds a combo
 * for targets tagged Enemy. SetTarget must be called before enabling.
 */
using UnityEngine;
using System.Collections;

public class StrikeBullet : BaseBullet {

    private Transform target;
    public float strikeDelay = 0.15f;

    protected override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(DelayedDamage());
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
    }

    private IEnumerator DelayedDamage()
    {
        // With no target or no collider, the coroutine ends and no damage is dealt.
        if (target == null || target.collider == null) yield break;

        yield return new WaitForSeconds(strikeDelay);
        // Checked again because the target can be destroyed during the wait.
        if (target == null) yield break;
        
        DoDamage(target.collider);
        StartCoroutine(BattleManager.Instance.CameraShake(0.3f, 0.4f));

        if (target.gameObject.tag == "Enemy")
        {
            BattleManager.Instance.AddCombo();
        }
	}
}

/*
 * Bullet whose shot animation end re-runs OnEnable, which re-enables its collider and starts a
 * fresh lifetime countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LaserBullet : BaseBullet {
	protected virtual void PlayShotAnim() {
		animation.Play();
	}
	
	// Attach to shot anim callback end event
	public void ShotAnimComplete() {
		OnEnable();
	}
	
	protected override void OnDisable() {
		base.OnDisable();
	}

	protected override IEnumerator StartLifetimeCountdown() {
		yield return StartCoroutine(base.StartLifetimeCountdown());
	}
}

/*
 * Pooled bullet that counts its lifetime down each frame, then disables its collider and
 * deactivates itself; on trigger contact it filters targets by name and tag, damages any BasePawn
 * it hits and rolls its negative statuses. SetProperties must run before the object is activated,
 * because OnEnable starts the countdown at once and an already expired lifeTime ends it on the
 * first step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ElementBulletContainer {
	public Elements bulletElement;
	public GameObject bulletGO;
}

[System.Serializable]
public class NegativeStatusContainer {
	public NegativeStatus inflictStatus;
	public int turns;
	/// <summary>
	/// A value of 1 always applies the status, since the roll below never exceeds 1.
	/// </summary>
	public float chance = 1;
}

public class BaseBullet : MonoBehaviour {
	public Elements element;
	public float lifeTime;
	public int damage;

	/// <summary>
	/// Cleared when lifeTime reaches zero, which ends the countdown loop.
	/// </summary>
	protected bool isLifeTimeCountdown;

	public List<ElementBulletContainer> elementBulletContainer;
	public List<NegativeStatusContainer> negativeStatusContainer;

	protected virtual void OnEnable() {
		isLifeTimeCountdown = true;

		// Re-enables the collider that the previous countdown turned off when the bullet expired.
		if (this.collider) {
			this.collider.enabled = true;
		}

		StartCoroutine(StartLifetimeCountdown());
	}

	protected virtual void OnDisable() {
		transform.rotation = Quaternion.identity;
	}

	protected virtual void SetupElementalBullet() {
		for (int i = 0; i < elementBulletContainer.Count; i++) {
			// Only the child whose element matches stays active; every other child is hidden.
			elementBulletContainer[i].bulletGO.SetActive(element == elementBulletContainer[i].bulletElement);	
		}
	}

	public virtual void SetProperties(Elements element, float lifeTime, int damage) {
		this.element = element;
		this.lifeTime = lifeTime;
		this.damage = damage;
		
		SetupElementalBullet();
	}

	/// <summary>
	/// lifeTime itself is consumed, so a pooled bullet keeps its leftover value until SetProperties
	/// resets it. Example: lifeTime 0.5 at 60 fps runs about 30 frames; the collider goes off first
	/// and the object is deactivated one frame later.
	/// </summary>
	protected virtual IEnumerator StartLifetimeCountdown() {
		while (isLifeTimeCountdown) {
			lifeTime -= Time.deltaTime;

			if (lifeTime <= 0) {
				isLifeTimeCountdown = false;

				if (this.collider) {
					this.collider.enabled = false;
				}
			}

			yield return null;
		}

		gameObject.SetActive(false);
	}

	public virtual void OnTriggerEnter(Collider c) {
		if (!c.name.Contains("Player") &&
			!c.name.Contains("Enemy") &&
			!c.name.Contains("Shield")) return;

		if (c.CompareTag("Player")) {
			DoDamage(c);
		}
		else if (c.CompareTag("Enemy") || c.CompareTag("Shield")) {
			DoDamage(c);
			// Only enemy and shield hits count toward the combo.
			BattleManager.Instance.AddCombo();
		}
		else if (c.CompareTag("Weakness")) {
			DoDamage(c);
		}
	}

	public virtual void DoDamage(Collider c) {
		if (c.gameObject.GetComponent<BasePawn>() == null) return;
		
		SoundManager.Instance.Play(SFX.ReactiveSkillHit);

		ItemPoolManager.Instance.UseSkillHitEffect(transform.position);

		c.gameObject.GetComponent<BasePawn>().ApplyDamage(damage, element, 1.0);

		InflictNegativeStatuses(c);
	}

	public virtual void InflictNegativeStatuses(Collider c) {
		if (c.gameObject.tag == "Player") {
			PlayerPawn pawn = c.gameObject.GetComponent<PlayerPawn>();
			if (pawn == null) return;
			
			float rand = 0f;
			// Each status is rolled on its own, so a chance of 0.25 applies that status on roughly
			// a quarter of hits, independent of the others.
			foreach (NegativeStatusContainer status in negativeStatusContainer) {
				rand = Random.value;

				if (rand <= status.chance) {
					pawn.Immobilize(status.inflictStatus, status.turns);
				}
			}
		}
		else if (c.gameObject.tag == "Enemy") {
			EnemyPawn pawn = c.gameObject.GetComponent<EnemyPawn>();
			if (pawn == null) return;            

			float rand = 0f;
			foreach (NegativeStatusContainer status in negativeStatusContainer) {
				rand = Random.value;

				if (rand <= status.chance) {
					pawn.Immobilize(status.inflictStatus, status.turns);
				}
			}
		}

	}
}

/*
 * Variant that leaves the element visuals alone and decides by comparing tags: a differently
 * tagged target takes damage, while a player-tagged bullet touching a non-immobilized player
 * triggers that player's reactive skill.
 */
using UnityEngine;

public class ExplosiveBullet : BaseBullet {
	protected override void OnDisable() {
		base.OnDisable();
		// Stops the lifetime countdown when the bullet is disabled early.
		StopAllCoroutines();
	}

	protected override void SetupElementalBullet() {
	}

	public override void OnTriggerEnter(Collider c) {
		if (!c.name.Contains("Player") &&
			!c.name.Contains("Enemy") &&
			!c.name.Contains("Shield")) return;
		
		if (!c.CompareTag(gameObject.tag)) {
			if (gameObject.CompareTag("Player")) {
				if (!c.CompareTag("Weakness")) {
					BattleManager.Instance.AddCombo();
				}
				DoDamage(c);
			}
			else {
				if (!c.CompareTag("Weakness") && !c.CompareTag("Shield"))
					DoDamage(c);
			}
		}
		else if (gameObject.CompareTag("Player") && !(c.gameObject.GetComponent<PlayerPawn>().IsImmobilized)) {
			c.GetComponent<ReactiveSkill>().TriggerReactiveSkill();
		}

	}
}

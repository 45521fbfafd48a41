/*
 * A hit area for an enemy weak point: the damage it takes is multiplied and applied to its owner
 * EnemyPawn, which must be set first, followed by the critical, sound and hit effects.
 */
using UnityEngine;

public class EnemyWeaknessPawn : BasePawn {
    public EnemyPawn owner;
    public int multiplier = 3;

    public override void ApplyDamage(int damage, Elements attackElement, double elementMultiplier) {
        // The math is done here instead of in the EnemyPawn itself.
        NGUIHitEffectManager.Instance.ShowCriticalEffect (this.transform.position);
        // With the default multiplier of 3, a 100-point hit reaches the owner as a damage argument
        // of 300.
        owner.ApplyDamage(damage * multiplier, attackElement, elementMultiplier);

        SoundManager.Instance.Play(SFX.BattleWeaknessHit);

        ItemPoolManager.Instance.UseWeaknessHitEffect(this.transform.position);

		BattleManager.Instance.WeaknessHitEffect (this.transform.position);
    }
}

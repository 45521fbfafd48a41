/*
 * A destructible shield whose sprite follows its remaining health and which breaks, with an effect
 * and a sound, when health reaches zero.
 */
using UnityEngine;

public class ShieldPawn : BasePawn {

    protected virtual void OnEnable() {
        // Refreshes the sprite on enable, so a pooled shield shows the state of the health it was
        // given before being enabled.
        UpdateVisualState();
    }

    public override void ApplyDamage(int damage) {
        base.ApplyDamage(damage);

        UpdateVisualState();

        if(health <= 0) {
            Break();
        }
    }

    public virtual void Break() {
        ItemPoolManager.Instance.UseNormalShieldBreakEffect(transform.position);
        gameObject.SetActive(false);
        SoundManager.Instance.Play(SFX.ShieldBreak);
    }

    protected virtual void UpdateVisualState() {
        float healthPercentage = (float) health / (float) maxHealth;
        ShieldCondition condition = ShieldCondition.Perfect;

        // The thresholds are: a ratio at or below 0.4 is Broken, above 0.4 up to 0.7 is Damaged,
        // and above 0.7 is Perfect. For example, 60 of 100 gives 0.6, which is Damaged.
        if (healthPercentage <= 0.4f) {
            condition = ShieldCondition.Broken;
        } else if (healthPercentage <= 0.7f) {
            condition = ShieldCondition.Damaged;
        } else {
            condition = ShieldCondition.Perfect;
        }
        spriteRenderer.sprite = Resources.Load<Sprite>(DBManager.Instance.GetShieldImageFilePath(condition));
    }
}

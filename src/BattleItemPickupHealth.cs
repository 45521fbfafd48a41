/*
 * Restores a share of the player's max health. The share grows with level as baseHealthRecRate ×
 * level, so 0.25 at level 2 heals 0.5 of a 200 max, which is 100. The sprite is drawn at 0.7 scale
 * at level 1 and at full size from level 2.
 */
using UnityEngine;

public class BattleItemPickupHealth : BattleItemPickup
{
    public float baseHealthRecRate = 0.25f;
    private float currentHealthRecRate = 0.25f;

    protected override void OnEnable()
    {
        base.OnEnable();
        currentHealthRecRate = baseHealthRecRate;

        if(currentTransformLevel == 1 && currentTurn == 0)
            sprite.transform.localScale = new Vector3(0.7f, 0.7f, 1);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void UseItem(PlayerPawn pawn)
    {
        SoundManager.Instance.Play(SFX.ItemPickUpHeal);
        // The heal is computed and applied before base.UseItem deactivates the item.
        PlayerHealth.Instance.RestorePlayerHealth(Mathf.RoundToInt(currentHealthRecRate * PlayerHealth.Instance.GetPlayerMaxHealth()));
        base.UseItem(pawn);
    }

    protected override void UpdateItem()
    {
        base.UpdateItem();

        if (currentTransformLevel == 2)
            sprite.transform.localScale = new Vector3(1, 1, 1);

        // With a base of 0.25, level 3 gives 0.75 of max health.
        currentHealthRecRate = baseHealthRecRate * currentTransformLevel;
    }
}

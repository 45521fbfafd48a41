/*
 * Boosts damage by a factor of 1 + attackBoost, so 0.5 gives 1.5, passing 1 as the second
 * argument. At max level every player pawn receives the boost; below that, only the collecting
 * pawn does.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleItemPickupAttack : BattleItemPickup
{
    public float attackBoost = 0.5f;

    protected override void UseItem(PlayerPawn pawn)
    {
        base.UseItem(pawn);
        SoundManager.Instance.Play(SFX.ItemPickUpPower);

        if (currentTransformLevel == maxTransformLevel)
        {
            List<PlayerPawn> playerPawns = TurnManager.Instance.GetAllPlayerPawns();

            foreach (PlayerPawn player in playerPawns)
            {
                player.ChangeExternalDamageModifier(1f + attackBoost, 1);
            }
        }
        else
        {
            pawn.ChangeExternalDamageModifier(1f + attackBoost, 1);
        }
    }
}

/*
 * Boosts speed by a factor of 1 + speedBoost, passing 1 as the second argument. At max level every
 * player pawn gets it; otherwise only the collector does.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleItemPickupSpeed : BattleItemPickup
{
    public float speedBoost = 0.5f;
    
    protected override void UseItem(PlayerPawn pawn)
    {
        base.UseItem(pawn);
        SoundManager.Instance.Play(SFX.ItemPickUpPower);

        if (currentTransformLevel == maxTransformLevel)
        {
            List<PlayerPawn> playerPawns = TurnManager.Instance.GetAllPlayerPawns();

            foreach (PlayerPawn player in playerPawns)
            {
                player.ChangeExternalSpeedModifier(1f + speedBoost, 1);
            }
        }
        else
        {
            pawn.ChangeExternalSpeedModifier(1f + speedBoost, 1);
        }
        // Runs for the collecting pawn in both branches.
        pawn.SpeedUpPawn(speedBoost);
    }
}

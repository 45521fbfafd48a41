/*
 * When collected, cuts countdownReductionAmount from the active-skill countdown. If
 * isAffectAllPawn is set it applies to every player pawn; otherwise only the collecting pawn is
 * affected.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleItemPickupSkillCountdownReduction : BattleItemPickup
{
    public bool isAffectAllPawn = false;
    public int countdownReductionAmount = 3;

    protected override void UseItem(PlayerPawn pawn)
    {
        base.UseItem(pawn);

        if (isAffectAllPawn)
            ReduceAllSkillCountdown();
        else
            ReduceSkillCountdown(pawn);
    }

    private void ReduceSkillCountdown(PlayerPawn pawn)
    {
        pawn.ReduceActiveSkillCountdown(countdownReductionAmount);
    }

    private void ReduceAllSkillCountdown()
    {
        List<PlayerPawn> playerPawns = TurnManager.Instance.GetAllPlayerPawns();

        for (int i = 0; i < playerPawns.Count; i++)
        {
            ReduceSkillCountdown(playerPawns[i]);
        }
    }
}

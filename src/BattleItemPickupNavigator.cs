/*
 * When collected, switches the navigator on for navigatorTurnActive turns, then deactivates.
 */
using UnityEngine;

public class BattleItemPickupNavigator : BattleItemPickup
{
    public int navigatorTurnActive = 1;

    protected override void UseItem(PlayerPawn pawn)
    {
        base.UseItem(pawn);
        InputEvents.Instance.NavigatorOn(navigatorTurnActive);
    }
}

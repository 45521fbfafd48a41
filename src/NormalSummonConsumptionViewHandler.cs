/*
 * When enabled, enables the summon controls if the stored friend points cover one normal summon
 * and shows the points with a "pt" suffix. E.g. if the cost were 5, then 5 points would qualify
 * and 4 would not.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class NormalSummonConsumptionViewHandler : SummonConsumptionViewHandler {

	protected override void OnEnable() {

        JSONObject playerData = DBManager.Instance.GetPlayerData();
        int remainingPoints = (int)playerData["friend_points"].Number;
        if (remainingPoints >= Constants.quantityPerSummonNormal)
        {
            ShowSufficientControls();
        }
        else
        {
            ShowInsufficientControls();
        }

        UpdateStockCount(remainingPoints + "pt");
	}

}

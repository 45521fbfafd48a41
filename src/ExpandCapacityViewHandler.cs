/*
 * Sends the proceed click to party expansion when stones are sufficient, and to the magic stone
 * path otherwise.
 */
using UnityEngine;

public class ExpandCapacityViewHandler : MagicStoneConsumptionViewHandler {
    public override void OnClickProceed() {
        if (__isSufficient) {
            ExpandPartyManager.Instance.OnClickExpand();
        } else {
            ExpandPartyManager.Instance.OnClickGoToMagicStone();
        }
    }
}

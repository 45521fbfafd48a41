/*
 * Proceed button of the stamina restore dialog: with at least one magic stone it starts the
 * restore, otherwise it sends the player to buy stones.
 */
using UnityEngine;

public class StaminaRecViewHandler : MagicStoneConsumptionViewHandler {

    public override void OnClickProceed()
    {

        if (__isSufficient)
        {
            RecoverSpManager.Instance.OnClickRestoreStamina();
        }
        else
        {
            RecoverSpManager.Instance.OnClickGoToMagicStone();
        }
    }

}

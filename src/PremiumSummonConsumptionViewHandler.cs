/*
 * Fills the premium summon panel in single or multi mode, chosen one frame after enabling from
 * isMultiSummon. It enables the controls only when the stored magic stones cover the total cost.
 * The price line fills the localized template's {0} with the summon count and {1} with the total
 * stones, and the stock count shows the current stone amount.
 */
using UnityEngine;

public class PremiumSummonConsumptionViewHandler : SummonConsumptionViewHandler {

    public UILabel monsterGetInfoLabel;
    public UILabel summonAmountAndPriceLabel;

    public string singleSummonMonsterGetInfoLocalizeKey = "SUMMON_RARE_INFO_1";
    public string multiSummonMonsterGetInfoLocalizeKey = "MULTI_SUMMON_RARE_INFO_1";
    public string summonAmountAndPriceLocalizeKey = "SUMMON_RARE_INFO_2";

    private void UpdateMultiSummon()
    {
        monsterGetInfoLabel.text = Localization.GetNewlineCheck(multiSummonMonsterGetInfoLocalizeKey);

        // The multi cost is the per-summon price times the count, e.g. a price of 5 with 10
        // summons gives 50, both in the text and as the threshold below.
        summonAmountAndPriceLabel.text = string.Format(
            Localization.GetNewlineCheck(summonAmountAndPriceLocalizeKey),
            Constants.unitQuantityPerMultiSummonPremium,
            Constants.quantityPerSummonPremium * Constants.unitQuantityPerMultiSummonPremium
        );

        int magicStoneAmount = DBManager.Instance.GetMagicStoneAmount();
        if (magicStoneAmount >= Constants.quantityPerSummonPremium * Constants.unitQuantityPerMultiSummonPremium)
        {
            ShowSufficientControls();
        }
        else
        {
            ShowInsufficientControls();
        }
        UpdateStockCount(magicStoneAmount);
    }

    private void UpdateSingleSummon()
    {
        monsterGetInfoLabel.text = Localization.GetNewlineCheck(singleSummonMonsterGetInfoLocalizeKey);

        // Single mode uses a count of 1 and the per-summon price.
        summonAmountAndPriceLabel.text = string.Format(
            Localization.GetNewlineCheck(summonAmountAndPriceLocalizeKey), 
            1, 
            Constants.quantityPerSummonPremium
        );

        int magicStoneAmount = DBManager.Instance.GetMagicStoneAmount();
        if (magicStoneAmount >= Constants.quantityPerSummonPremium)
        {
            ShowSufficientControls();
        }
        else
        {
            ShowInsufficientControls();
        }
        UpdateStockCount(magicStoneAmount);
    }

    private System.Collections.IEnumerator CheckForSummonType()
    {
        // Waits one frame before reading isMultiSummon, so a mode set later in the same frame as
        // enabling is still seen.
        yield return null;

        if (isMultiSummon)
        {
            UpdateMultiSummon();
        }
        else
        {
            UpdateSingleSummon();
        }
    }

	protected override void OnEnable() {
        StartCoroutine(CheckForSummonType());
	}

    /// <summary>
    /// Single mode hands off to SummonManager.OnProceedRareSummon.
    /// </summary>
    public void ProceedWithSummon() {
        if(isMultiSummon) {
            // Do nothing.
        }
        else {
            SummonManager.Instance.OnProceedRareSummon();
        }
    }

}

/*
 * Fills the summon confirmation dialog from the offer currently selected in SummonManager by
 * comparing that offer's price with the player's balance in the matching currency. Awake reads the
 * localized templates once and stores the cancel button's starting position. Each enable then
 * calls UpdateView, which chooses between the summon and shop buttons, writes the info and balance
 * labels, and may move the cancel button. Pressing summon hands control back to
 * SummonManager.ProceedWithSummon.
 */
using UnityEngine;

public class SummonConfirmationView : MonoBehaviour
{
	#region Inspector variables

    [SerializeField]
	private GameObject shopButtonGO;
    [SerializeField]
	private GameObject summonButtonGO;
    [SerializeField]
    private GameObject cancelButtonGO;
    public UILabel summonInfoLabel;
    public UILabel assetRemainingLabel;
		
	#endregion
	#region Private variables
    private string summonConfirmationInfoLocalizationText;
    private string assetRemainingLocalizeText;
    private string magicStoneLocalizeText;
    private string palPointLocalizeText;
    private SummonPaymentType paymentType;
    private int summonPrice;
    /// <summary>
    /// Saved in Awake so that each UpdateView can put the cancel button back after the insufficient
    /// friend point case has moved it.
    /// </summary>
    private Vector3 originalCancelButtonPosition;
	#endregion

	#region MonoBehaviour functions
    private void Awake()
    {
        summonConfirmationInfoLocalizationText = Localization.Get("SUMMON_CONFIRMATION_INFO");
        assetRemainingLocalizeText = Localization.Get("SUMMON_CONFIRMATION_PLAYER_ASSET");

        magicStoneLocalizeText = Localization.Get("GENERIC_MAGIC_STONE");
        palPointLocalizeText = Localization.Get("GENERIC_PAL_POINTS");

        originalCancelButtonPosition = cancelButtonGO.transform.localPosition;
    }

    private void OnEnable()
    {
        UpdateView();
    }
    #endregion

    /// <summary>
    /// Expects SummonManager.summonSelectedIndex to point at a valid offer, because the price and
    /// payment type are read through it.
    /// </summary>
    public void UpdateView()
    {        
        summonPrice = SummonManager.Instance.GetSummonPrice();
        paymentType = SummonManager.Instance.GetSummonPaymentType();
        int currentAsset;

        if (paymentType == SummonPaymentType.MagicStone)
        {
            cancelButtonGO.transform.localPosition = originalCancelButtonPosition;
            currentAsset = DBManager.Instance.GetMagicStoneAmount();
            // An equal balance counts as enough. For example, 5 stones against a price of 5 shows
            // the summon button.
            if (currentAsset >= summonPrice)
            {
                summonInfoLabel.text = string.Format(summonConfirmationInfoLocalizationText, summonPrice, magicStoneLocalizeText);
                summonButtonGO.SetActive(true);
                shopButtonGO.SetActive(false);
            }
            else
            {
                summonInfoLabel.text = string.Format(Localization.Get("SUMMON_CONFIRMATION_INSUFFICIENT"), summonPrice, magicStoneLocalizeText);
                summonButtonGO.SetActive(false);
                shopButtonGO.SetActive(true);
            }
            assetRemainingLabel.text = string.Format(assetRemainingLocalizeText, magicStoneLocalizeText, currentAsset.ToString());
        }
        else
        {
            // No shop button appears for friend points in either branch, so when the player is
            // short, cancel is the only choice left.
            shopButtonGO.SetActive(false);
            currentAsset = DBManager.Instance.GetFriendPointAmount();
            if (currentAsset >= summonPrice)
            {
                cancelButtonGO.transform.localPosition = originalCancelButtonPosition;
                summonButtonGO.SetActive(true);              
                summonInfoLabel.text = string.Format(summonConfirmationInfoLocalizationText, summonPrice, palPointLocalizeText);
            }
            else
            { 
                summonInfoLabel.text = string.Format(Localization.Get("SUMMON_CONFIRMATION_INSUFFICIENT"), summonPrice, palPointLocalizeText) + "\n\n" 
                    + Localization.Get("SUMMON_NORMAL_INFO_1");                
                // Centers the lone cancel button horizontally and keeps its original y. The z
                // value becomes 0.
                cancelButtonGO.transform.localPosition = new Vector3(0, originalCancelButtonPosition.y);
                summonButtonGO.SetActive(false);
            }
            assetRemainingLabel.text = string.Format(assetRemainingLocalizeText, palPointLocalizeText, currentAsset.ToString());
        }
    }
	
	public void OnSummonClicked()
	{
		SummonManager.Instance.ProceedWithSummon();
	}
}

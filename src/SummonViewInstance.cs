/*
 * Renders one summon offer segment with a payment icon, a banner, a plain or discounted price and,
 * for special offers, a countdown. SummonManager calls SetupViewInstance with the offer data and
 * its list index, and SummonClicked hands that index back through SummonPressed. The countdown
 * template is copied in Awake from SummonManager, whose own Awake has already loaded it. The
 * countdown text is computed during setup from DBManager's server time differences.
 */
using System;
using UnityEngine;

/// <summary>
/// Handles the segment on the summon scene
/// </summary>
public class SummonViewInstance : MonoBehaviour
{
    #region Inspector properties
    public UILabel priceLabelLeft;
	public UILabel priceLabelRight;
	public GameObject priceArrowGO;
    public UILabel  countdownLabel;
	public UILabel  countdownTitleLabel;
    public GameObject countdownBannerGO;
    public UISprite paymentTypeSprite;
    public UITexture bannerImageTexture;
	public UISprite bannerImageFrameSprite;
	public UIButton summonButton;
	
	public GameObject saleGO;
	#endregion

    #region private properties
    private int summonIndex;
    private SummonType summonType;
    private string startTimestamp;
    private string endTimestamp;
	private string timeLeftText;
    /// <summary>
    /// Holds either the time until the event ends or the time until it starts, depending on which
    /// branch last set it.
    /// </summary>
    private TimeSpan timeLeft = new TimeSpan();   
    #endregion
	#region MonoBehaviour functions
    private void Awake()
    {
        timeLeftText = SummonManager.Instance.timerCountdownText;

    }
	#endregion
	
	private void EventEnded()
    {
        countdownTitleLabel.text = SummonManager.Instance.eventHasEndedText;
        countdownLabel.text = String.Empty;
        summonButton.UpdateColor(false, true);
    }
    
    private void EventStarted()
    {
        summonButton.UpdateColor(true, true);        
        countdownTitleLabel.text = SummonManager.Instance.eventTimeRemainingText;
        timeLeft = DBManager.Instance.GetTimeDifferenceToServerTime(endTimestamp);
        countdownLabel.text = string.Format(timeLeftText, timeLeft.Days, timeLeft.Hours.ToString(), timeLeft.Minutes.ToString());
    }

    /// <summary>
    /// For a running event, a remaining time of zero or less marks it as ended. For a pending event
    /// whose start has already passed, the method calls itself once as running, so the end time is
    /// checked too. The running branch never recurses.
    /// </summary>
    private void SetupSpecialSummonView(bool isEventRunning)
    {
        if (isEventRunning)
        {
            //get time until event ends, if ends then disable, else show labels
            timeLeft = DBManager.Instance.GetTimeDifferenceToServerTime(endTimestamp);
            if (timeLeft.TotalMinutes <= 0)
            {
                EventEnded();
                return;
            }
            countdownTitleLabel.text = SummonManager.Instance.eventTimeRemainingText;
        }
        else
        {
            timeLeft = DBManager.Instance.GetServerTimeDifferenceTo(startTimestamp);

            if (timeLeft.TotalMinutes <= 0)
            {
                SetupSpecialSummonView(true);
                return;
            }            
            // The button is drawn disabled until the event starts.
            summonButton.UpdateColor(false, true);
            countdownTitleLabel.text = SummonManager.Instance.eventStartInText;
			Debug.Log(startTimestamp);
        }
        // The template receives days as an int and hours and minutes as strings. For example, 1
        // day, 5 hours and 30 minutes pass 1, "5" and "30".
        countdownLabel.text = string.Format(timeLeftText, timeLeft.Days, timeLeft.Hours.ToString(), timeLeft.Minutes.ToString());    
    }

    public void SetupViewInstance(SummonUIViewData viewData, int dataIndex)
    {        
        summonIndex = dataIndex;
		
		if (viewData.paymentType == SummonPaymentType.MagicStone)
        {
            paymentTypeSprite.spriteName = Constants.summonDiamondImgSpriteName;
        }
        else
        {
            paymentTypeSprite.spriteName = Constants.summonFriendPointImgSpriteName;
        }
		
        if (PromoImageManager.Instance != null)
        {
            bannerImageTexture.mainTexture = PromoImageManager.Instance.GetPromoSummonTexture(viewData.textureName);
        }
        startTimestamp = viewData.startTimestamp;
        endTimestamp = viewData.endTimestamp;
        // A current price at or above the normal price hides the sale markings. A lower one shows
        // the normal price struck through with NGUI [s] tags beside the current price: normal 50
        // and current 30 give "x [s]50[/s]" and "30".
        if (viewData.currentPrice >= viewData.normalPrice)
        {
			saleGO.SetActive(false);
			priceLabelLeft.text = "x " + viewData.currentPrice.ToString();
			priceLabelRight.gameObject.SetActive(false);
			priceArrowGO.SetActive(false);
        }
        else
        {
			priceLabelLeft.text = "x [s]" + viewData.normalPrice.ToString() +"[/s]";
			priceLabelRight.text = viewData.currentPrice.ToString();
        }

        // Only Special offers keep the countdown banner.
        if (viewData.summonType != SummonType.Special)
        {
            countdownBannerGO.SetActive(false);
        }
        else
        {
            SetupSpecialSummonView(viewData.isEventRunning);
        }
    }

    public void SummonClicked()
    {
		Debug.Log("Clicked " + summonIndex);
        SummonManager.Instance.SummonPressed(summonIndex);
    }

}

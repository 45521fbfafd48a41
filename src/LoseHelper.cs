/*
 * Runs the revive dialog after a loss. Yes revives when the player has magic stones, and otherwise
 * swaps to the insufficient-stone panel, which can open the purchase overlay. When SceneManager
 * raises overlayHidden, the revive panel is shown again. No leads to a confirmation that ends the
 * battle as lost.
 */
using UnityEngine;
using System.Collections;

public class LoseHelper : MonoBehaviour  
{
    public static LoseHelper Instance;

    public WindowTransitionHandler revivePlayerPanel;
    public WindowTransitionHandler insufficientStonePanel;
    public WindowTransitionHandler confirmNotContinue;
    public WindowTransitionHandler purchasedPanel;

    public LoadOverlayScene loadMagicStoneOverlay;

    /// <summary>
    /// Subscribes in Awake and unsubscribes in OnDestroy, so SceneManager's event never calls a
    /// destroyed helper.
    /// </summary>
    void Awake()
    {
        Instance = this;
        AddListeners();
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    void AddListeners()
    {
        SceneManager.Instance.overlayHidden += PurchaseEnded;
    }

    void RemoveListeners()
    {
        SceneManager.Instance.overlayHidden -= PurchaseEnded;
    }

    void PurchaseEnded()
    {
        ShowRevivePlayerPanel();
    }

    public void ShowRevivePlayerPanel()
    {
        revivePlayerPanel.TransitionIn();
    }

    public void HideRevive()
    {
        revivePlayerPanel.TransitionOut();
        insufficientStonePanel.TransitionOut();
        confirmNotContinue.TransitionOut();
    }

    public void RevivePlayerYesButtonPressed()
    {
        // Any positive stone count lets the revive go ahead; zero routes to the insufficient-stone
        // panel.
        if(DBManager.Instance.GetMagicStoneAmount() > 0)
        {
            BattleManager.Instance.RevivePlayer();
            revivePlayerPanel.TransitionOut();
        }
        else
        {
            SwapWindows(revivePlayerPanel, insufficientStonePanel, .3f);
        }
    }

    public void RevivePlayerNoButtonPressed()
    {
        SwapWindows(revivePlayerPanel, confirmNotContinue, .3f);
    }

    public void ConfirmYesButtonPressed()
    {
        BattleManager.Instance.BattleIsLost();
        HideRevive();
    }

    public void ConfirmNoButtonPressed()
    {
        SwapWindows(confirmNotContinue, revivePlayerPanel, .3f);
    }

    public void InsufficientStoneYesButtonPressed()
    {
        insufficientStonePanel.TransitionOut();
        // The panel is closed before the overlay loads; its hiding later reopens the revive panel
        // through PurchaseEnded.
        loadMagicStoneOverlay.LoadOverlay();
    }

    public void InsufficientStoneNoButtonPressed()
    {
        SwapWindows(insufficientStonePanel, revivePlayerPanel, .3f);
    }

    public void SucceedPurchaseOkButton()
    {
        SceneManager.Instance.HideOverlay();
        purchasedPanel.GetComponent<PurchaseStatusHandler>().SetSucceededMessage();
        purchasedPanel.TransitionIn();
    }

    public void FailedPurchaseOkButton()
    {
        SceneManager.Instance.HideOverlay();
        purchasedPanel.GetComponent<PurchaseStatusHandler>().SetFailedMessage();
        purchasedPanel.TransitionIn();
    }

    public void PurchaseOkButtonPressed()
    {
		purchasedPanel.TransitionOut();
		// Refreshes the displayed stone count after the purchase result is closed.
		GetMagicStones.Instance.UpdateMagicStoneText();
    }
	
	public void SwapWindows(WindowTransitionHandler from, WindowTransitionHandler to, float delay)
	{
		StartCoroutine(DelayedSwap(from, to, delay));
	}
	
	/// <summary>
	/// The outgoing panel starts its transition at once and the incoming one after delay seconds;
	/// swaps started within that delay overlap.
	/// </summary>
	IEnumerator DelayedSwap(WindowTransitionHandler from, WindowTransitionHandler to, float delay)
	{
		from.TransitionOut();
		yield return new WaitForSeconds(delay);
		to.TransitionIn();
	}
}

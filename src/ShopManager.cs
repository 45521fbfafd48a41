/*
 * Shop screen controller exposed as Instance. It logs a navigation analytics event on Start and
 * opens the magic stone overlay on request. It applies the box expansion to local data by adding
 * five slots and removing one stone. RecoverSpManager checks Instance to tell whether the shop is
 * present.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class ShopManager : MonoBehaviour {

    public static ShopManager Instance { get; private set; }

	public WindowTransitionHandler shopMain;
	public WindowTransitionHandler shopSubMagicStone;
	public WindowTransitionHandler shopSubStaminaPoint;
	public WindowTransitionHandler shopSubExpandBox;

	/// <summary>
	/// The window currently shown, which starts as shopMain.
	/// </summary>
	private WindowTransitionHandler __activeWindow;

    public LoadOverlayScene loadShopOverlay;

	void Awake(){
        Instance = this;
	}

	void Start() {
        GA.API.Design.NewEvent(CustomDesignEvent.GenerateNavigationEvent(NavigationType.Shop));
		__activeWindow = shopMain;
	}

    /// <summary>
    /// shopMain is never transitioned here. Leaving it only shows the target, and returning to it
    /// only hides the previous window.
    /// </summary>
    private void SwapWindows(WindowTransitionHandler to)
    {
        if( !__activeWindow.Equals(shopMain) ) __activeWindow.TransitionOut ();
        __activeWindow = to;
        if( !to.Equals(shopMain) ) __activeWindow.TransitionIn ();
    }

    public void OnClickGoToMain() {
        Debug.Log("back to main!");
    }

	public void OnClickGoToMagicStone() {
		Debug.Log ("purchase magic stone!");
        loadShopOverlay.LoadOverlay();
	}

	public void OnClickGoToStaminaPoint() {
		Debug.Log ("purchase stamina point!");
	}

	public void OnClickGoToExpandBox() {
		Debug.Log ("purchase expansion!");
	}

	public void OnClickExpand() {
		Debug.Log ("Expand slots!");

		DBManager.Instance.AddAllyBoxCapacity (5);
		DBManager.Instance.AddMagicStone (-1);

		OnClickGoToMain ();
	}

	public void OnClickRestoreStamina() {
		Debug.Log ("Restore stamina!");

        OnClickGoToMain();
	}
}

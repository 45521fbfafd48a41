/*
 * Runs the summon scene. It builds one segment per offer from DBManager data, records which offer
 * was picked, opens the confirmation window and performs the summon. A summon picks a monster
 * locally, sends the spend through NetworkManager, and on success reloads player data, swaps in
 * the server's monster and plays the reveal. The overlay-hidden listener is added on enable and
 * removed on disable and on destroy. The first enable is skipped because Start adds the listener
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class SummonManager : MonoBehaviour 
{

    #region public properties
    /// <summary>
    /// Set in Awake, so the most recently awakened manager is the one that segments and the
    /// confirmation view reach.
    /// </summary>
    public static SummonManager Instance { get; private set; }
    
    public GameObject summonAnims;
    public SpriteRenderer unitGet;
    public List<UISprite>   crystalSprites;
    public LoadOverlayScene loaderShopMagicStone;
    public GameObject summonSegmentPrefab;

    [SerializeField]
    private WindowTransitionHandler subConfirmationWindow;
    [SerializeField]
    private RarityLabelHandler rarityLabelHandler;
    #endregion
	
    #region private properties
    /// <summary>
    /// Blocks overlapping summon requests. It is set when a request is sent and cleared only by
    /// SummonFailed or SummonEnded, not on success.
    /// </summary>
    private bool __isSummonActive = false;
    private bool _isFirstTimeEnabled = true;
    private SummonType __summonType;
    /// <summary>
    /// Holds the locally chosen monster until SummonStarted replaces it with the server's result.
    /// Its "id" and "rarity" fields feed the request, the texture load and the rarity label.
    /// </summary>
    private JSONObject summonedMonster;
	#endregion
	#region Inspector fields
	public UIScrollView segmentScrollView;
    public UIGrid segmentGrid;
    #endregion
	
	#region Language uses
    public string eventStartInText;
    public string eventTimeRemainingText;
    public string timerCountdownText;
    public string eventHasEndedText;
    #endregion
	
	private List<SummonUIViewData> viewData = new List<SummonUIViewData>();
	private List<SummonViewInstance> viewInstances = new List<SummonViewInstance>();
    /// <summary>
    /// A value of -1 means no offer has been picked. OverlayHidden checks it before reopening the
    /// confirmation, and the price and payment getters index viewData with it.
    /// </summary>
    public int summonSelectedIndex = -1;
	
	#region MonoBehaviour functions
    private void Awake()
    {
        Instance = this;

        // Read in Awake so that segments instantiated later in Start can copy the countdown
        // template in their own Awake.
        eventStartInText = Localization.Get("SUMMON_SEGMENT_TIME_TO_EVENT_START");
        eventTimeRemainingText = Localization.Get("SUMMON_SEGMENT_TIME_REMAINING");
        timerCountdownText = Localization.Get("SUMMON_SEGMENT_COUNTDOWN");
        eventHasEndedText = Localization.Get("SUMMON_SEGMENT_EVENT_ENDED");     
    }

    protected virtual void Start () 
    {
        GA.API.Design.NewEvent(CustomDesignEvent.GenerateNavigationEvent(NavigationType.Summon));
        // Must be loaded before SetupView, which creates one segment per entry.
        viewData = DBManager.Instance.GetSummonUIViewData();
        SetupView();
        CheckCapacity();
        AddListeners();
        if (TipManager.Instance != null)
        {
            TipManager.Instance.ShowTip();
        }
    }
	
    /// <summary>
    /// The first enable comes before Start, which checks the capacity and listens itself.
    /// </summary>
    private void OnEnable()
    {
        if (_isFirstTimeEnabled)
        {
            _isFirstTimeEnabled = false;
            return;
        }
        CheckCapacity();
        AddListeners();
    }

    private void OnDisable()
    {
        RemoveListeners();
    }

    void OnDestroy()
	{		
        RemoveListeners();
	}
    #endregion
	
	#region Events
    protected void AddListeners()
    {
        SceneManager.Instance.overlayHidden += OverlayHidden;
    }

    private void RemoveListeners()
    {
        SceneManager.Instance.overlayHidden -= OverlayHidden;
    }

    /// <summary>
    /// Defers the scroll reset by one frame after segmentGrid.Reposition in SetupView.
    /// </summary>
    private IEnumerator RepositionScrollView()
    {
        yield return null;
        segmentScrollView.ResetPosition();
    }

	#endregion
    
    /// <summary>
    /// After an overlay closes the capacity is rechecked, and the confirmation reopens only when
    /// the monster box has room and an offer was picked.
    /// </summary>
    private void OverlayHidden()
    {
        CheckCapacity();
        MainController.Instance.GoToTabbedScene(TabbedScene.Summon, 0.3f, true);
        // Reopens the confirmation only if the box has room and SummonPressed has already set an
        // index.
        if (!DBManager.Instance.isMonsterBoxFull() && summonSelectedIndex >= 0)
        {
            subConfirmationWindow.TransitionIn();
		}
    }
	
    protected void CheckCapacity()
    {
        if (DBManager.Instance.isMonsterBoxFull())
        {
			CapacityFullManager.Instance.Show();
        }
    }
	
    protected virtual void SetupView()
    {
        for (int i = 0; i < viewData.Count; i++)
        {
            // Assigning a parent keeps the world transform, so the local scale is reset to one
            // afterwards. The index i passed to SetupViewInstance is what the segment later sends
            // back to SummonPressed.
            viewInstances.Add((Instantiate(summonSegmentPrefab) as GameObject).GetComponent<SummonViewInstance>());
            viewInstances[i].transform.parent = segmentGrid.transform;
           	viewInstances[i].transform.localScale = Vector3.one;
            viewInstances[i].SetupViewInstance(viewData[i], i);
            viewInstances[i].gameObject.SetActive(true);
        }        
        segmentGrid.Reposition();
        StartCoroutine(RepositionScrollView());
    }
	#region Summon functions
    private void SummonSuccess(string data)
    {
        // Player data is updated first because SummonStarted reads the server-added monster from
        // DBManager.
        DBManager.Instance.UpdatePlayerData(data);
        OnClickGoToMain();
        SummonStarted();
    }

    private void SummonFailed(string error)
    {
        __isSummonActive = false;
        LoadingTransitionHandler.Instance.ShowOkErrorWindow();
    }


    /// <summary>
    /// In every caller in this class, one of the two amounts is zero. The request carries the
    /// locally chosen monster's id.
    /// </summary>
    private void DoNetworkSummon(int friendPointUsed, int magicStoneUsed)
    {
        if (__isSummonActive)
            return;
        __isSummonActive = true;
        StartCoroutine(NetworkManager.Instance.UpdatePlayerDataForSummon((int)summonedMonster["id"].Number,friendPointUsed, magicStoneUsed, SummonSuccess, SummonFailed));      
    }

    public void SummonStarted()
    {
        // This log reads the local pick before the next line overwrites it with the server's pick.
        Debug.Log("Local summoned monster id " + summonedMonster["id"].Number);
        summonedMonster = DBManager.Instance.GetServerAddedSummonMonster();
        Debug.Log("Server summoned monster id " + summonedMonster["id"].Number);
        StartCoroutine(DelayedDoSummonAnimation());
    }

    /// <summary>
    /// Silences the background music and disables input until SummonEnded. It waits for the texture
    /// bundle before building the sprite, then waits 1 / fadeSpeed seconds for the fade-out (a
    /// fadeSpeed of 2 gives 0.5 s) before showing the animation and fading back in.
    /// </summary>
    private IEnumerator DelayedDoSummonAnimation()
    {
        SoundManager.Instance.SuppressBGM();
        SceneManager.Instance.DisableAllInput();
		
		MonsterTextureBundle bundle = new MonsterTextureBundle();
        yield return StartCoroutine(AssetBundleManager.Instance.GetMonsterTextureBundle((int)summonedMonster["id"].Number, bundle));		
				
		// The sprite covers the whole dictionary texture with its pivot at the center.
		unitGet.sprite  = Sprite.Create(bundle.dictionary,
				                 new Rect(0,0,bundle.dictionary.width, bundle.dictionary.height),
				                 new Vector2(0.5f,0.5f),
				                 AssetConstants.PixelToUnits(MonsterImageType.Dictionary));
        ScreenFader.Instance.FadeOut();
        yield return new WaitForSeconds(1f / ScreenFader.Instance.fadeSpeed);
        summonAnims.SetActive(true);
        ScreenFader.Instance.FadeIn();
        rarityLabelHandler.Show((int)summonedMonster["rarity"].Number, 4f);
    }

    /// <summary>
    /// Restores music and input, lets another summon start, and rechecks capacity so a box that the
    /// new monster filled is reported.
    /// </summary>
    public virtual void SummonEnded()
    {
        SoundManager.Instance.UnsuppressBGM();
        SceneManager.Instance.EnableAllInput();
        
        __isSummonActive = false;
        CheckCapacity();
    }
    #endregion
	
	/// <summary>
	/// Fixed-price path that draws from the "rare" pool and spends
	/// Constants.quantityPerSummonPremium magic stones. It does not use the selected offer.
	/// </summary>
	public void OnProceedRareSummon()
    {
        __summonType = SummonType.Rare;
        OnClickGoToMain();
        //Change sprite to diamond
        for (int i = 0; i < crystalSprites.Count; i++)
        {
            crystalSprites[i].spriteName = Constants.summonDiamondImgSpriteName;
        }                
        summonedMonster = DBManager.Instance.GetSummonMonster("rare");
        DoNetworkSummon(0,Constants.quantityPerSummonPremium);
      
    }

    /// <summary>
    /// Fixed-price path that spends Constants.quantityPerSummonNormal friend points and does not
    /// use the selected offer.
    /// </summary>
    public void OnProceedNormalSummon()
    {
        __summonType = SummonType.Normal;
        OnClickGoToMain();
        //Change sprite to Friend Point
        for (int i = 0; i < crystalSprites.Count; i++)
        {
            crystalSprites[i].spriteName = Constants.summonFriendPointImgSpriteName;
        }                  
        summonedMonster = DBManager.Instance.GetSummonMonster();
        DoNetworkSummon(Constants.quantityPerSummonNormal,0);
    }
    #region Key summon functions
    /// <summary>
    /// Both getters require summonSelectedIndex to lie within viewData.
    /// </summary>
    public virtual SummonPaymentType GetSummonPaymentType()
    {
        return viewData[summonSelectedIndex].paymentType;
    }
    
    public virtual int GetSummonPrice()
    {
        return viewData[summonSelectedIndex].currentPrice;
    }
    
    /// <summary>
    /// Closes the confirmation and draws from the selected offer's summonDataType pool. It then
    /// shows the crystal sprites in the payment currency and charges currentPrice in that currency
    /// only.
    /// </summary>
    public void ProceedWithSummon()
    {
        OnClickGoToMain();
        
        summonedMonster = DBManager.Instance.GetSummonMonster(viewData[summonSelectedIndex].summonDataType);
        
        if (viewData[summonSelectedIndex].paymentType == SummonPaymentType.MagicStone)
        {            
            //Change sprite to diamond
            for (int i = 0; i < crystalSprites.Count; i++)
            {                
                crystalSprites[i].spriteName = Constants.summonDiamondImgSpriteName;
            }
            DoNetworkSummon(0, viewData[summonSelectedIndex].currentPrice);
        }
        else
        {
            //Change sprite to Friend Point
            for (int i = 0; i < crystalSprites.Count; i++)
            {                
                crystalSprites[i].spriteName = Constants.summonFriendPointImgSpriteName;
            }  
            DoNetworkSummon(viewData[summonSelectedIndex].currentPrice,0);
        }
    }
    #endregion
    
    public virtual void SummonPressed(int index)
    {        
        // The index is stored before the window opens, because the confirmation reads the
        // selection through GetSummonPrice and GetSummonPaymentType.
        summonSelectedIndex = index;
        subConfirmationWindow.TransitionIn();
    }
    
    /// <summary>
    /// Opens the confirmation without changing summonSelectedIndex, so the last selection stays in
    /// effect.
    /// </summary>
    public virtual void OnRareSummonPressed()
    {
        subConfirmationWindow.TransitionIn();
    }

    public void OnNormalSummonPressed()
    {
        subConfirmationWindow.TransitionIn();
    }

    public virtual void OnConfirmationCancelPressed()
    {
        OnClickGoToMain();
    }

    public void OnClickGoToMain()
    {
        subConfirmationWindow.TransitionOut();
    }

    /// <summary>
    /// Closes the confirmation, loads the magic stone shop overlay and switches to the shop tab.
    /// </summary>
    public void OnClickGoToShop()
    {
        subConfirmationWindow.TransitionOut();
        loaderShopMagicStone.LoadOverlay();
        MainController.Instance.GoToTabbedScene(TabbedScene.Shop, 0.5f, true);
    }
}

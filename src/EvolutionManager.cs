/*
 * Runs the monster evolution screen. A drop slot calls CanUseMonsterForEvolution, which loads the
 * evolution data. A coroutine then loads the before and after sprites, fills the material rows,
 * checks the requirements, and shows the result panel and stats. Evolve sends the request through
 * NetworkManager. On success, player data is updated, the screen fades, input and music are
 * suppressed, and EvolutionStarted shows the animation and raises clearAll. EvolutionEnded
 * restores sound and input and allows the next evolve. Listeners are added in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using Prime31;

public class EvolutionManager : MonoBehaviour {

    /// <summary>
    /// Rows are filled by index from evoData.evoItemData, so this list needs at least as many
    /// entries as the longest material list.
    /// </summary>
    public List<EvolutionSetupMaterialUi> evoSetupMaterialUi = new List<EvolutionSetupMaterialUi>();
    /// <summary>
    /// Mirror the material rows' sprites for the animation. Entries beyond the material count are
    /// hidden, and this list may be shorter than the material list.
    /// </summary>
    public List<UISprite> animEvoItemSprite;

    public static EvolutionManager Instance {get; private set;}
    /// <summary>
    /// Raised by EvolutionStarted; drop slots subscribe while enabled so that they empty
    /// themselves.
    /// </summary>
    public Action clearAll;
    
    public UIButton evolveButton;
    public UITexture monsterBaseTexture;
    public UITexture monsterEvolvedTexture;
    public UILabel goldNeededLabel;
    public UILabel currentGoldLabel;
    
    public Texture emptyFrame;
    /// <summary>
    /// Constants.defaultId means no monster is selected, and Evolve returns early in that case.
    /// </summary>
    protected int       currentBoxId = Constants.defaultId;
    /// <summary>
    /// Set by CanUseMonsterForEvolution, including to null, and read by SetupUi,
    /// UpdateEvolutionSprites, UpdateStats and Evolve.
    /// </summary>
    protected MonsterEvolutionData evoData;

    public GameObject evolutionAnim;
    public SpriteRenderer beforeSprite;
    public SpriteRenderer afterSprite;

    public int goldNeeded;

    [SerializeField]
    private GameObject      containerResult;
    [SerializeField]
    private EvolutionStatsViewHandler statsViewHandler;

    private bool canEvolve = false;
    /// <summary>
    /// True from Evolve until EvolveMonsterFailed or EvolutionEnded; it blocks a second request
    /// while one is running.
    /// </summary>
    protected bool __isEvolutionActive = false;
	[SerializeField]
	protected MultiWindowTransitionHandler mainTransitionHandler;

    /// <summary>
    /// Kept from Evolve so that its Obj can be sent with the request.
    /// </summary>
    private Boomlagoon.JSON.JSONValue evolvedMonsterData;

    void Awake()
    {
        Instance = this;
    }

    protected virtual void Start()
    {
        GA.API.Design.NewEvent(CustomDesignEvent.GenerateNavigationEvent(NavigationType.Evolution));

        // The selector opens, the evolve button stays disabled until a monster qualifies, and the
        // result panel stays hidden until one is chosen.
        UIMonsterSelector.Instance.ShowSelector(this.gameObject.name, true);
        MainController.Instance.HideTopUiPart();

        currentGoldLabel.text = DBManager.Instance.GetPlayerGold().ToString();
        SetConfirmButton(false);

        HideResultContainer();

        AddListeners();
    }

    void OnDestroy()
    {
        // Undoes Start: the top UI is restored, the selector is hidden when it still exists, and
        // the listeners are removed.
        MainController.Instance.ShowTopUiPart();
        if (UIMonsterSelector.Instance != null)
        {
            UIMonsterSelector.Instance.gameObject.SetActive(false);
        }

        RemoveListeners();
    }

    protected virtual void AddListeners()
    {
        LoadingTransitionHandler.Instance.OnServerQueryBegan += OnQueryBegan;
        LoadingTransitionHandler.Instance.OnServerQueryEnded += OnQueryEnded;

        // The monster info view replaces this screen, so the screen transitions out while info is
        // shown and back in when it is hidden.
        UIMonsterInfoHelper.Instance.MonsterInfoHidden += TransitionIn;
        UIMonsterInfoHelper.Instance.MonsterInfoShown += TransitionOut;
    }

    protected virtual void RemoveListeners()
    {
        LoadingTransitionHandler.Instance.OnServerQueryBegan -= OnQueryBegan;
        LoadingTransitionHandler.Instance.OnServerQueryEnded -= OnQueryEnded;

        UIMonsterInfoHelper.Instance.MonsterInfoHidden -= TransitionIn;
        UIMonsterInfoHelper.Instance.MonsterInfoShown -= TransitionOut;
    }

    private void OnQueryBegan()
    {
    }

    /// <summary>
    /// Logs a failed query; an evolution is started only by the evolve button.
    /// </summary>
    private void OnQueryEnded(bool isSuccessful)
    {
        if (!isSuccessful)
        {
            Debug.Log("summon failed!");
        }
    }

    protected virtual IEnumerator SetupUiShowAndUpdate()
    {
        // Both sprite loads finish before the UI, result panel and stats are filled.
        yield return StartCoroutine(UpdateEvolutionSprites());
        SetupUi();
        ShowResultContainer();
        UpdateStats();
    }

    /// <summary>
    /// canEvolve starts true and any unmet requirement clears it: a material amount not owned, gold
    /// below goldNeeded, or a base monster below its max level.
    /// </summary>
    protected virtual void SetupUi()
    {
        canEvolve = true;

        monsterEvolvedTexture.mainTexture = AssetBundleManager.Instance.GetMonsterIcon(evoData.evolvedData.id);
								
	    // i is declared outside the loop so that the last loop in this method continues from the
	    // first unused row.
	    int i = 0;
	    for (i = 0; i < evoData.evoItemData.Count; i++)
	    {
            evoSetupMaterialUi[i].gameObject.SetActive(true);
			evoSetupMaterialUi[i].SetupMonsterEvolutionUi(evoData.evoItemData[i].id, evoData.evoItemData[i].amount);

            if (i < animEvoItemSprite.Count)
            {
                animEvoItemSprite[i].gameObject.SetActive(true);
                animEvoItemSprite[i].spriteName = evoSetupMaterialUi[i].materialTexture.spriteName;
            }
            
			// For example, needing 3 of an item and owning 2 blocks the evolve, while needing 2
			// and owning 2 passes.
			if (evoData.evoItemData[i].amount > DBManager.Instance.GetEvolutionItemAmount(evoData.evoItemData[i].id))
			{
				canEvolve = false;
			}
	    }

        if (animEvoItemSprite.Count > evoData.evoItemData.Count)
        {
            for (int j = evoData.evoItemData.Count; j < animEvoItemSprite.Count; j++)
            {
                animEvoItemSprite[j].gameObject.SetActive(false);
            }
        }
		
		// Every evolution costs a fixed 1000 gold here.
		goldNeeded = 1000;
	    goldNeededLabel.text = goldNeeded.ToString();

	    if (goldNeeded > DBManager.Instance.GetPlayerGold())
	    {
	        canEvolve = false;
	    }

        // Only a monster at its max level qualifies; for example, level 29 of 30 blocks.
        if (evoData.baseData.level < evoData.baseData.maxLevel)
        {
            canEvolve = false;
        }

        SetConfirmButton(canEvolve);

        // With 2 materials and 4 rows, i starts at 2, so rows 2 and 3 are hidden.
        for (; i < evoSetupMaterialUi.Count; i++)
        {
            evoSetupMaterialUi[i].gameObject.SetActive(false);
        }
		
		UIMonsterSelector.Instance.UpdateGroup();
    }
    
    protected virtual void EvolveMonsterSuccess(string data)
    {
        // Player data is stored before the animation starts; __isEvolutionActive stays true until
        // EvolutionEnded.
        DBManager.Instance.UpdatePlayerData(data);

        StartCoroutine(DelayedDoEvolutionAnimation());
    }
	
	private void EvolveMonsterFailed(string error)
	{
        // Clearing the flag lets the player press evolve again after the error.
        __isEvolutionActive = false;
		LoadingTransitionHandler.Instance.ShowOkErrorWindow();
	}

    /// <summary>
    /// Resets the panels and the selected box id, but leaves evoData as it is and does not raise
    /// clearAll.
    /// </summary>
    public virtual void Clear()
    {
	    for (int i = 0; i < evoSetupMaterialUi.Count; i++)
	    {
	        evoSetupMaterialUi[i].gameObject.SetActive(false);
	    }
        
	    monsterEvolvedTexture.mainTexture = emptyFrame;
	    monsterBaseTexture.mainTexture = emptyFrame;

        currentBoxId = Constants.defaultId;
		
        goldNeeded = 0;
	    goldNeededLabel.text = goldNeeded.ToString();
        currentGoldLabel.text = DBManager.Instance.GetPlayerGold().ToString();

        HideResultContainer();

        statsViewHandler.HideAll();

        UIMonsterSelector.Instance.UpdateData();
    }

    /// <summary>
    /// Sets evoData as a side effect even when it returns false; a monster that cannot evolve
    /// (null data) empties the slot, as the drop container does.
    /// </summary>
    public virtual bool CanUseMonsterForEvolution(int boxId)
    {
        evoData = DBManager.Instance.GetMonsterEvolutionData(boxId);

        if (evoData == null)
        {
            Clear();
            return false;
        }

        currentBoxId = boxId;
        // True is returned as soon as the coroutine starts, before the sprites and UI are ready.
        StartCoroutine(SetupUiShowAndUpdate());

        return true;
    }

    public virtual void EvolutionStarted()
    {
        SetConfirmButton(false);
        evolutionAnim.SetActive(true);
        Clear();
        // After the manager's own Clear, this empties every subscribed drop slot.
        clearAll.fire();
    }

    public virtual void EvolutionEnded()
    {
        // Undoes the suppression and input lock from DelayedDoEvolutionAnimation, and clears the
        // flag so a new Evolve can run.
        SoundManager.Instance.UnsuppressBGM();
        __isEvolutionActive = false;
        SceneManager.Instance.EnableAllInput();
    }

	public void OnClickAttemptEvolve()
	{
		Evolve();
	}

    public void Evolve()
    {
        // Returns early when no monster is selected or when a request is already running.
        if (currentBoxId == Constants.defaultId)
            return;

        if (__isEvolutionActive)
            return;
        
        __isEvolutionActive = true;

        evolvedMonsterData = DBManager.Instance.GetEvolvedMonster(currentBoxId);

        // goldNeeded is sent as the cost; the success or failure callback runs when the network
        // coroutine finishes.
        StartCoroutine(NetworkManager.Instance.UpdatePlayerDataForEvolution(evolvedMonsterData.Obj, evoData.evoItemData, goldNeeded, EvolveMonsterSuccess, EvolveMonsterFailed));
    }

    private IEnumerator UpdateEvolutionSprites()
    {
        // One bundle object serves both loads; the before sprite is built before the second load
        // refills bundle.dictionary.
        MonsterTextureBundle bundle = new MonsterTextureBundle();

        yield return StartCoroutine(AssetBundleManager.Instance.GetMonsterTextureBundle(evoData.baseData.id, bundle));
        // Each sprite covers the whole texture, pivots at its centre and takes its pixels per unit
        // for the Dictionary image type.
        beforeSprite.sprite = Sprite.Create(
                        bundle.dictionary, 
                        new Rect(0, 0, bundle.dictionary.width, bundle.dictionary.height), 
                        new Vector2(0.5f, 0.5f), 
                        AssetConstants.PixelToUnits(MonsterImageType.Dictionary));

        yield return StartCoroutine(AssetBundleManager.Instance.GetMonsterTextureBundle(evoData.evolvedData.id, bundle));
        afterSprite.sprite = Sprite.Create(
                        bundle.dictionary,
                        new Rect(0, 0, bundle.dictionary.width, bundle.dictionary.height),
                        new Vector2(0.5f, 0.5f),
                        AssetConstants.PixelToUnits(MonsterImageType.Dictionary));
    }

    public bool IsBeingUsed(int boxId)
    {
        // With no monster selected, this compares against Constants.defaultId.
        return (currentBoxId == boxId);
    }

    protected void ShowResultContainer()
    {
        containerResult.SetActive(true);
    }

    protected void HideResultContainer()
    {
        containerResult.SetActive(false);
    }


    protected void UpdateStats()
    {
        statsViewHandler.UpdateFieldsAndShow(currentBoxId, evoData);
    }

    protected void SetConfirmButton(bool isEnable)
    {
        // Disabling the collider stops clicks from reaching the button, and the colour is updated
        // to match.
        evolveButton.collider.enabled = isEnable;
        evolveButton.UpdateColor(isEnable, true);
    }

    #region view
    public virtual void TransitionIn()
    {
        UIMonsterSelector.Instance.ShowSelector(this.gameObject.name, false);
        MainController.Instance.HideTopUiPart();
        MainController.Instance.ShowBottomUiPart();
        mainTransitionHandler.TransitionIn();
    }

    public virtual void TransitionOut()
    {
        UIMonsterSelector.Instance.HideSelector();
        mainTransitionHandler.TransitionOut();
    }
    #endregion

    private IEnumerator DelayedDoEvolutionAnimation()
    {
        // Music and input are locked first; EvolutionStarted runs after a wait of one over
        // fadeSpeed seconds.
        SoundManager.Instance.SuppressBGM();
        SceneManager.Instance.DisableAllInput();
        ScreenFader.Instance.FadeOutIn(0f);
        yield return new WaitForSeconds(1/ScreenFader.Instance.fadeSpeed);
        EvolutionStarted();
    }

    public void ShowMonsterInfo(int boxId)
    {
        // Reached from a long press on a drop slot; the screen transitions out before the info
        // view is filled.
        TransitionOut();
        UIMonsterInfoHelper.Instance.UpdateUiAndShow(boxId, false);
    }
}

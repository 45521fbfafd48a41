/*
 * Runs the fusion screen, where a base monster and material monsters are placed by box id. Each
 * material adds exp, price and stat bonuses, looked up for that base, to running totals, and the
 * fuse button is re-evaluated from CanFuse after each change. Fusing first warns about high-rarity
 * materials, then builds a FusionData and sends the fused monster, the material ids and the price
 * to the server. On success it plays a fade, the result view and a delayed reset of slots and
 * totals. The totals are shared by the add and remove paths and must move in step with the slot
 * list, and _isFusionActive blocks a second fusion until FusionEnded runs or the server call
 * fails.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using Prime31;

public class FusionManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake; the material drop containers reach the manager through it.
    /// </summary>
    public static FusionManager Instance;

    public UILabel experienceToAddLabel, priceToPayLabel, currentGoldLabel;
    public SpriteRenderer fusionBaseSprite;
    /// <summary>
    /// Fired by ClearAllMaterials; each enabled FusionMaterialDropContainer subscribes its Clear,
    /// so the slot visuals reset together with the ids.
    /// </summary>
    public Action clearAll;
    /// <summary>
    /// One entry per material slot, indexed by containerId - 1, with Constants.defaultId marking an
    /// empty slot. The list is never resized here, so its length must cover every container id.
    /// </summary>
    public List<int> fusionMaterialMonsterBoxIds = new List<int>();
    /// <summary>
    /// Parallel to fusionMaterialMonsterBoxIds: index i shows slot i's icon in the cinematic, so it
    /// needs at least as many entries.
    /// </summary>
    public List<SpriteRenderer> fusionMaterialSprite = new List<SpriteRenderer>();
    public FusionBaseDropContainer baseContainer;
    
    /// <summary>
    /// Box id of the base monster, or Constants.defaultId while no base is set; the material
    /// lookups, CanFuse and the max-level check all start from it.
    /// </summary>
    private int fusionBaseMonsterBoxId = Constants.defaultId;

    /// <summary>
    /// Running totals over the filled material slots. SetMonsterAsMaterial adds each material's
    /// values, RemoveMonsterAsMaterial subtracts the same values, and ResetData zeroes them.
    /// </summary>
    public int experienceToAdd = 0;
    public int priceToPay = 0;
    public int extraHpToAdd = 0;
    public int extraLuckToAdd = 0;
    public double extraSpeedToAdd = 0;
    public int extraAttackToAdd = 0;

    public UISprite confirmBtnSprite;
    public UIButton confirmButton;

    [SerializeField] private FusionResultViewHandler fusionResultViewHandler;
    [SerializeField] private FusionBaseStatsViewHandler fusionBaseStatsViewHandler;
    [SerializeField] private FusionSuccessLabelHandler fusionSuccessLabelHandler;

    public GameObject fuseAnims;

    //dialogs
    [SerializeField] private WindowTransitionHandler windowWarningMaxLevel;
    [SerializeField] private WindowTransitionHandler windowWarningHighRarity;
    [SerializeField] private WarningHighRarityViewHandler windowWarningHighRarityViewHandler;

    //animation transition
    [SerializeField] protected MultiWindowTransitionHandler mainTransitionHandler;
    /// <summary>
    /// Lock against overlapping fusions: set in FuseMonster, cleared by FuseFailedCallback or
    /// FusionEnded.
    /// </summary>
    private bool _isFusionActive = false;

    /// <summary>
    /// Built by UpdateFusionData and read by DoFusionAnimation once the server has accepted the
    /// fusion.
    /// </summary>
    private FusionData data;
    private JSONValue fusedMonsterData;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Hides the top UI and opens the monster selector for this screen. It then starts from zero
    /// labels, a disabled fuse button, an empty stats panel and empty slots; listeners are attached
    /// last and removed in OnDestroy.
    /// </summary>
    protected virtual void Start() {
        GA.API.Design.NewEvent(CustomDesignEvent.GenerateNavigationEvent(NavigationType.Fusion));

        MainController.Instance.HideTopUiPart();
        UIMonsterSelector.Instance.ShowSelector(gameObject.name);

        InitFields();
        SetConfirmButton(false);
        
        fusionBaseStatsViewHandler.ClearFields();

        ClearAllMaterials();
        _isFusionActive = false;
        AddListeners();
	}

    protected void InitFields() {
        experienceToAddLabel.text = "0";
        priceToPayLabel.text = "0";
        currentGoldLabel.text = DBManager.Instance.GetPlayerGold().ToString();
    }

    /// <summary>
    /// Undoes what Start set up: the top UI returns, the selector is hidden, and the listeners are
    /// removed so the shared singletons stop calling into this destroyed screen.
    /// </summary>
    void OnDestroy() {
        MainController.Instance.ShowTopUiPart();
        UIMonsterSelector.Instance.gameObject.SetActive(false);
        RemoveListeners();
    }

    //listen to server requests
    protected virtual void AddListeners() {
        LoadingTransitionHandler.Instance.OnServerQueryBegan += OnQueryBegan;
        LoadingTransitionHandler.Instance.OnServerQueryEnded += OnQueryEnded;

        // While the monster info panel is open this screen is slid out, and it slides back in when
        // the panel closes.
        UIMonsterInfoHelper.Instance.MonsterInfoHidden += TransitionIn;
        UIMonsterInfoHelper.Instance.MonsterInfoShown += TransitionOut;
    }
    protected virtual void RemoveListeners() {
        LoadingTransitionHandler.Instance.OnServerQueryBegan -= OnQueryBegan;
        LoadingTransitionHandler.Instance.OnServerQueryEnded -= OnQueryEnded;

        UIMonsterInfoHelper.Instance.MonsterInfoHidden -= TransitionIn;
        UIMonsterInfoHelper.Instance.MonsterInfoShown -= TransitionOut;
    }

    private void OnQueryBegan() {
    }

    /// <summary>
    /// Logs a failed query; a fusion is started only by the fuse button or the rare-material
    /// warning's proceed.
    /// </summary>
    private void OnQueryEnded(bool isSuccessful) {
        if(!isSuccessful) {
            Debug.Log("summon failed!");
        }
    }

	/// <summary>
	/// A negative argument subtracts; the label always shows the new total.
	/// </summary>
	private void UpdateExpToAdd(int add) {
        experienceToAdd += add;
        experienceToAddLabel.text = experienceToAdd.ToString();
	}

	private void UpdatePrice(int add) {
        priceToPay += add;
        priceToPayLabel.text = priceToPay.ToString();
	}
    
    //fusion data
    private void ResetData() {
		// Passing each negated total zeroes it through the same path that refreshes its label.
		// With experienceToAdd at 450, UpdateExpToAdd(-450) leaves 0 and shows "0".
		UpdateExpToAdd(-experienceToAdd);
		UpdatePrice(-priceToPay);
		extraHpToAdd = 0; 
		extraLuckToAdd = 0; 
		extraSpeedToAdd = 0;
	    extraAttackToAdd = 0;

        fusionBaseStatsViewHandler.HideAll();
    }

    //fuse button
    protected void SetConfirmButton(bool isEnable) {
        // Disabling the collider is what blocks clicks; the color update only makes the state
        // visible.
        confirmButton.collider.enabled = isEnable;
        confirmButton.UpdateColor(isEnable, true);
    }

    /// <summary>
    /// BGM and input stay suppressed from here until FusionEnded restores them. The animation
    /// starts only after the wait for the fade, so it appears behind the faded screen.
    /// </summary>
    private IEnumerator DelayedDoFusionAnimation() {
        SoundManager.Instance.SuppressBGM();
        SceneManager.Instance.DisableAllInput();
        ScreenFader.Instance.FadeOutIn();
        yield return new WaitForSeconds(1/ScreenFader.Instance.fadeSpeed);
        DoFusionAnimation();
    }

    /// <summary>
    /// Both coroutines use the same FusionData. Slots, gold label and totals are reset after 0.5 s,
    /// while the result view starts filling only after its 2 s label delay.
    /// </summary>
    private void DoFusionAnimation() {
        fuseAnims.SetActive(true);
        StartCoroutine(HandleResultView(data));
        StartCoroutine(DelayedApplyData(data, 0.5f));
    }

    //actions
    public bool CanUseMonsterForFusion(int boxId) {
        for (int i = 0; i < fusionMaterialMonsterBoxIds.Count; i++) {
            if (fusionMaterialMonsterBoxIds[i] == boxId) {
                return false;
            }
        }
        if (fusionBaseMonsterBoxId == boxId) {
            return false;
        }
        return true;
    }

	/// <summary>
	/// With no base yet, the first monster dropped on a material slot becomes the base instead, and
	/// no totals change. Otherwise the slot's box id is stored and the material's values, looked up
	/// against the current base, are added to the totals.
	/// </summary>
	public virtual void SetMonsterAsMaterial(int containerId, int boxId) {
        if(!IsBaseFilled()) {
            SetMonsterAsBase(boxId);
            return;
        }
        
        // containerId is 1-based, so container 1 writes index 0.
        fusionMaterialMonsterBoxIds[containerId - 1] = boxId;
        
        // Removal looks up the same base and material pair, so it subtracts exactly what was added
        // as long as the base has not changed in between.
        var fusionMaterial = DBManager.Instance.GetMonsterFusionMaterialData(fusionBaseMonsterBoxId, boxId);
        UpdateExpToAdd((int)fusionMaterial["fusion_exp"]);
        UpdatePrice((int)fusionMaterial["price"]);
        extraHpToAdd += (int)fusionMaterial["extra_hp"];
        extraLuckToAdd += (int)fusionMaterial["extra_luck"];
        // Speed bonuses stay fractional, so this value is added without an int cast.
        extraSpeedToAdd += fusionMaterial["extra_speed"];
        extraAttackToAdd += (int)fusionMaterial["extra_attack"];

        // A new price can exceed the player's gold, so the button is re-evaluated after every
        // change.
        SetConfirmButton(CanFuse());
        UIMonsterSelector.Instance.UpdateGroup();
    }

    /// <summary>
    /// Reverses SetMonsterAsMaterial for one slot. boxId must be the monster that slot held,
    /// because its looked-up values are what get subtracted from the totals.
    /// </summary>
    public virtual void RemoveMonsterAsMaterial(int containerId, int boxId) {
        fusionMaterialMonsterBoxIds[containerId - 1] = Constants.defaultId;
        
        var fusionMaterial = DBManager.Instance.GetMonsterFusionMaterialData(fusionBaseMonsterBoxId, boxId);
        UpdateExpToAdd(-(int)fusionMaterial["fusion_exp"]);
        UpdatePrice(-(int)fusionMaterial["price"]);
        extraHpToAdd -= (int)fusionMaterial["extra_hp"];
        extraLuckToAdd -= (int)fusionMaterial["extra_luck"];
        extraSpeedToAdd -= fusionMaterial["extra_speed"];
		extraAttackToAdd -= (int)fusionMaterial["extra_attack"];

        SetConfirmButton(CanFuse());
        UIMonsterSelector.Instance.UpdateGroup();
    }

    /// <summary>
    /// Replaces the base id without touching materials or totals, then refreshes the stats panel.
    /// If the new base is already at its max level, the warning opens.
    /// </summary>
    public virtual void SetMonsterAsBase(int boxId) {
        fusionBaseMonsterBoxId = boxId;
        UIMonsterSelector.Instance.UpdateGroup();

        SetConfirmButton(CanFuse());
        UpdateBaseStats();

        if(IsBaseMaxLevel()) {
            PromptMaxLevelWarning();
        }
    }

    /// <summary>
    /// Clearing the base also drops every material and zeroes the totals, since those totals were
    /// computed against this base.
    /// </summary>
    public virtual void RemoveMonsterAtBase() {
        fusionBaseMonsterBoxId = Constants.defaultId;
        ResetData();
        ClearAllMaterials();
        SetConfirmButton(false);

        baseContainer.Clear();
        UIMonsterSelector.Instance.UpdateGroup();

        SetConfirmButton(CanFuse());
    }

    //dialog actions
    public void OnClickProceedMaxLevel() {
        windowWarningMaxLevel.TransitionOut();
    }

    /// <summary>
    /// Denying drops the max-level base. With no base set it returns before closing, so the window
    /// stays open.
    /// </summary>
    public void OnClickDenyMaxLevel() {
        if (fusionBaseMonsterBoxId == Constants.defaultId) {
            return;
        }
        RemoveMonsterAtBase();
        windowWarningMaxLevel.TransitionOut();
    }

    /// <summary>
    /// Proceeding confirms the high-rarity materials and starts the fusion; FuseMonster still
    /// applies its own checks.
    /// </summary>
    public void OnClickProceedHigherRarity() {
        windowWarningHighRarity.TransitionOut();
        FuseMonster();
    }

    public void OnClickDenyHigherRarity() {
        windowWarningHighRarity.TransitionOut();
    }

	/// <summary>
	/// Resets only the slot ids and, through clearAll, their visuals. The totals are left for
	/// ResetData.
	/// </summary>
	public void ClearAllMaterials() {
        for (int i = 0; i < fusionMaterialMonsterBoxIds.Count; i++) {
            fusionMaterialMonsterBoxIds[i] = Constants.defaultId;
        }

        clearAll.fire();
    }

    //checks
    public bool IsMaterialAvailable() {
        for(int i = 0; i < fusionMaterialMonsterBoxIds.Count; i++) {
            if(fusionMaterialMonsterBoxIds[i] != Constants.defaultId) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Needs a base, at least one filled slot and gold of at least priceToPay. With 300 gold a
    /// price of 300 passes and a price of 301 fails.
    /// </summary>
    public bool CanFuse() {
        return fusionBaseMonsterBoxId != Constants.defaultId &&
                IsMaterialAvailable() &&
                DBManager.Instance.GetPlayerGold() >= priceToPay;
    }

    /// <summary>
    /// When any placed material is above the rarity threshold, the warning lists those materials
    /// and the fusion waits for OnClickProceedHigherRarity. Otherwise it fuses at once.
    /// </summary>
    public virtual void OnClickAttemptFuse() {
        var droppedRareMaterials = CollectDroppedRareMaterials();
        if(droppedRareMaterials.Count > 0) {
            PromptHighRarityWarning();
            windowWarningHighRarityViewHandler.UpdateIcons(droppedRareMaterials);
        }
        else {
            FuseMonster();
        }
    }

	/// <summary>
	/// Both entry points, the button and the warning's proceed, pass through these checks. The lock
	/// is set before any loading or server work, so repeated calls start only one request.
	/// </summary>
	public void FuseMonster() {
        if(!CanFuse()) {
            return;
        }

        if (_isFusionActive) {
            return;
        }
        _isFusionActive = true;

        // The cinematic sprites load in a coroutine while UpdateFusionData sends the request.
        StartCoroutine(UpdateFusionCinematicSprites());
        UpdateFusionData();
	}

    public bool IsMonsterPartOfMaterial(int boxId) {
        for(int i = 0; i < fusionMaterialMonsterBoxIds.Count; i++) {
            if(fusionMaterialMonsterBoxIds[i] == boxId) {
                return true;
            }
        }
        return false;
    }

    public bool IsMonsterTheBase(int boxId) {
        if(boxId == fusionBaseMonsterBoxId) {
            return true;
        }
        return false;
    }

    public bool IsBaseFilled() {
        return fusionBaseMonsterBoxId != Constants.defaultId;
    }

    //respond actions
    private IEnumerator UpdateFusionCinematicSprites() {
        MonsterTextureBundle bundle = new MonsterTextureBundle();
        yield return StartCoroutine(AssetBundleManager.Instance.GetMonsterTextureBundle(
                             DBManager.Instance.GetMonsterIdFromBoxId(fusionBaseMonsterBoxId), 
                             bundle));
        // The sprite covers the whole texture with a centred pivot, and its pixels-per-unit value
        // depends on the image type.
        fusionBaseSprite.sprite = Sprite.Create(bundle.dictionary, new Rect(0, 0, 
                                                    bundle.dictionary.width, 
                                                    bundle.dictionary.height), 
                                                new Vector2(0.5f, 0.5f), 
                                                AssetConstants.PixelToUnits(MonsterImageType.Dictionary));

        for (int i = 0; i < fusionMaterialMonsterBoxIds.Count; i++) {
            if (fusionMaterialMonsterBoxIds[i] != Constants.defaultId) {
                Texture2D texture = AssetBundleManager.Instance.GetMonsterIcon(
                                        DBManager.Instance.GetMonsterIdFromBoxId(fusionMaterialMonsterBoxIds[i]));
                fusionMaterialSprite[i].sprite = Sprite.Create(texture,
                                                                new Rect(0, 0, texture.width, texture.height),
                                                               new Vector2(0.5f, 0.5f),
                                                               AssetConstants.PixelToUnits(MonsterImageType.Icon));
            }
            else {
                fusionMaterialSprite[i].sprite = null;
            }
        }
    }

    /// <summary>
    /// Reads the base's dictionary data and its per-box data into a new FusionData, rolls the
    /// success type, and scales and caps the exp gain. It then requests the fused monster record
    /// and sends it with the material ids and the price.
    /// </summary>
    public void UpdateFusionData() {
        data = new FusionData();
        int monsterId = DBManager.Instance.GetMonsterIdFromBoxId(fusionBaseMonsterBoxId);
        GeneralMonsterData baseDictionaryData = DBManager.Instance.GetDictionaryGeneralMonsterData(monsterId);
        AllyBoxData monsterVariableData = 
            DBManager.Instance.GetMonsterVariableData(fusionBaseMonsterBoxId).Clone();

        data.monsterID = monsterId;
        data.currentEXP = monsterVariableData.current_exp;
        // The success type is rolled once per fusion. It scales the exp here and is shown later by
        // the result view.
        var successType = DBManager.Instance.getFusionSuccessType();
        data.successType = successType;
        // The gain is floored after the multiplier: with 300 exp and a 1.5 multiplier it is 450.
        int gainedEXP = Mathf.FloorToInt(experienceToAdd * MonsterGrowthCalculator.getEXPMultiplierForFusionSuccess(successType));

        // Caps the gain at the exp still missing to the max level. With 5000 total needed, 4200
        // current and 1500 to add, the gain is 800. A monster already past that total gains
        // nothing.
        data.additionalEXP = Mathf.Min(
            Mathf.Max(0, MonsterGrowthCalculator.getTotalEXPToNextLevel(baseDictionaryData.maxLevel - 1, 
                                                                     baseDictionaryData.rarity) - 
                      monsterVariableData.current_exp),
            gainedEXP);
        data.currentLevel = monsterVariableData.current_level;
        data.maxLevel = baseDictionaryData.maxLevel;
        data.rarity = baseDictionaryData.rarity;

        data.baseHP = baseDictionaryData.hp;
        data.baseATK = baseDictionaryData.attack;
        data.baseSPD = baseDictionaryData.speed;
        data.baseLUCK = baseDictionaryData.luck;

        data.maxHP = baseDictionaryData.maxHp;
        data.maxATK = baseDictionaryData.maxAttack;
        data.maxSPD = baseDictionaryData.maxSpeed;

        // HP, ATK and SPD hold only this fusion's material bonuses. LUCK also adds the monster's
        // stored extra_luck, so the result view's base plus additional luck is the full value.
        data.additionalATK = extraAttackToAdd;
        data.additionalHP = extraHpToAdd;
        data.additionalSPD = (float)extraSpeedToAdd;
        data.additionalLUCK = monsterVariableData.extra_luck + extraLuckToAdd;

        // The server record gets the capped exp, but only the material luck bonus, not the summed
        // luck kept in data.
        fusedMonsterData = DBManager.Instance.GetFusionedMonsterData(fusionBaseMonsterBoxId, 
                                                                     data.additionalEXP, 
                                                                     extraHpToAdd, 
                                                                     extraAttackToAdd, 
                                                                     extraSpeedToAdd, 
                                                                     extraLuckToAdd);
        // Only the success callback moves on to the animation; the failure callback releases the
        // lock.
        StartCoroutine(NetworkManager.Instance.UpdatePlayerDataForFusion(fusedMonsterData, 
                                                                         fusionMaterialMonsterBoxIds, 
                                                                         priceToPay, 
                                                                         FuseSuccessCallback, 
                                                                         FuseFailedCallback));
    }

    /// <summary>
    /// The parameter is the server reply, not the FusionData field it shadows. It is stored before
    /// the animation starts, so later gold and box reads see the fused state.
    /// </summary>
    protected virtual void FuseSuccessCallback(string data) {
        Debug.Log("fuse success!");
        DBManager.Instance.UpdatePlayerData(data);

        StartCoroutine(DelayedDoFusionAnimation());
    }

    /// <summary>
    /// Releases the lock so the player can try again; slots and totals are kept as they were.
    /// </summary>
    private void FuseFailedCallback(string error) {
        _isFusionActive = false;
        LoadingTransitionHandler.Instance.ShowOkErrorWindow();
    }

    /// <summary>
    /// Closes the sequence DelayedDoFusionAnimation opened: BGM and input come back, the base stats
    /// refresh, and a base now at max level brings up the warning. The lock is released last.
    /// </summary>
    public virtual void FusionEnded() {
        SoundManager.Instance.UnsuppressBGM();
        SceneManager.Instance.EnableAllInput();

        UpdateBaseStats();
        if (IsBaseMaxLevel()) {
            PromptMaxLevelWarning();
        }
        _isFusionActive = false;
    }

    public void SkipResultSequence() {
        fusionResultViewHandler.SkipToEnd();
    }

    /// <summary>
    /// Shows the success label for 1.5 s, then after 2 s starts the bar fill with the same data.
    /// </summary>
    private IEnumerator HandleResultView(FusionData data) {
        fusionSuccessLabelHandler.gameObject.SetActive(true);
        fusionSuccessLabelHandler.Show(data.successType, 1.5f);
        yield return new WaitForSeconds(2.0f);
        fusionResultViewHandler.DoFill(data);
    }

    private void ApplyFusionData(FusionData data, float delay) {
        DBManager.Instance.AddGold(-priceToPay);
        StartCoroutine(DelayedApplyData(data, delay));
    }

    /// <summary>
    /// After the delay the gold label shows the gold already updated from the server reply, the
    /// slots empty and the selector reloads. CanFuse runs before ResetData, but with no filled slot
    /// it is false anyway, so the button ends up disabled.
    /// </summary>
    private IEnumerator DelayedApplyData(FusionData data, float delay) {
        yield return new WaitForSeconds(delay);

        currentGoldLabel.text = DBManager.Instance.GetPlayerGold().ToString();
        ClearAllMaterials();

        UIMonsterSelector.Instance.UpdateData();

        SetConfirmButton(CanFuse());
        ResetData();

        UpdateBaseStats();
    }

    /// <summary>
    /// Lowers the base box id by one for each filled material slot that has a smaller box id. With
    /// base 7 and materials 2, 5 and 9, two are below, so the base becomes 5.
    /// </summary>
    public void RemoveMaterialsFromPlayerBox() {
        List<int> monsterBoxIds = new List<int>();
        int removedBelowBase = 0;

        for (int i = 0; i < fusionMaterialMonsterBoxIds.Count; i++) {
            if (fusionMaterialMonsterBoxIds[i] == Constants.defaultId) {
                continue;
            }

            Debug.Log("deleting... "+ fusionMaterialMonsterBoxIds[i]);
            monsterBoxIds.Add(fusionMaterialMonsterBoxIds[i]);
            
            if (fusionMaterialMonsterBoxIds[i] < fusionBaseMonsterBoxId) {
                removedBelowBase++;
            }
        }
        fusionBaseMonsterBoxId -= removedBelowBase;
    }

    private void UpdateBaseStats() {
        fusionBaseStatsViewHandler.UpdateFieldsAndShow(fusionBaseMonsterBoxId);
    }

    protected virtual void PromptMaxLevelWarning() {
        windowWarningMaxLevel.TransitionIn();
    }

    protected virtual void PromptHighRarityWarning()
    {
        windowWarningHighRarity.TransitionIn();
    }

    /// <summary>
    /// Compares the box's stored level with the dictionary maximum. It reads fusionBaseMonsterBoxId
    /// directly, so a base must be set.
    /// </summary>
    private bool IsBaseMaxLevel() {
        int monsterId = DBManager.Instance.GetMonsterIdFromBoxId(fusionBaseMonsterBoxId);
        GeneralMonsterData baseDictionaryData = DBManager.Instance.GetDictionaryGeneralMonsterData(monsterId);
        AllyBoxData monsterVariableData =
            DBManager.Instance.GetMonsterVariableData(fusionBaseMonsterBoxId);

        return monsterVariableData.current_level == baseDictionaryData.maxLevel;
    }

    /// <summary>
    /// Only rarities strictly above Constants.fusionRarityWarningThreshold count as high; a rarity
    /// equal to it does not.
    /// </summary>
    private bool IsMaterialHighRarity(int boxId) {
        int monsterId = DBManager.Instance.GetMonsterIdFromBoxId(boxId);
        GeneralMonsterData materialDictionaryData = DBManager.Instance.GetDictionaryGeneralMonsterData(monsterId);

        return materialDictionaryData.rarity > Constants.fusionRarityWarningThreshold;
    }

    /// <summary>
    /// Returns the box ids of filled slots holding high-rarity monsters, in slot order. An empty
    /// list means no warning is needed.
    /// </summary>
    private List<int> CollectDroppedRareMaterials() {
        var droppedMaterials = new List<int>();

        int currentBoxId = 0;
        for(int i = 0; i < fusionMaterialMonsterBoxIds.Count; i++) {
            if(fusionMaterialMonsterBoxIds[i] == Constants.defaultId) {
                continue;
            }

            currentBoxId = fusionMaterialMonsterBoxIds[i];
            if(IsMaterialHighRarity(currentBoxId)) {
                droppedMaterials.Add(currentBoxId);
            }
        }
        
        return droppedMaterials;
    }

    /// <summary>
    /// Brings the screen back: the selector, the bottom UI and the main window return while the top
    /// UI stays hidden.
    /// </summary>
    public virtual void TransitionIn() {
        UIMonsterSelector.Instance.ShowSelector(gameObject.name, false);

        MainController.Instance.HideTopUiPart();
        MainController.Instance.ShowBottomUiPart();
        mainTransitionHandler.TransitionIn();
    }

    public virtual void TransitionOut() {
        UIMonsterSelector.Instance.HideSelector();
        mainTransitionHandler.TransitionOut();
    }

    /// <summary>
    /// Shows the info panel for this box and slides the screen out. The MonsterInfoHidden listener
    /// brings it back through TransitionIn.
    /// </summary>
    public void ShowMonsterInfo(int boxId) {
        UIMonsterInfoHelper.Instance.UpdateUiAndShow(boxId, false);
        TransitionOut();
    }
}

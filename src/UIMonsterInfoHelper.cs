/*
 * Fills and shows a monster detail window in one of two modes: dictionary data keyed by monster
 * id, or ally box data keyed by box id, which DBManager maps to a monster id for images and
 * numbering. The UpdateUi methods store the id and mode, load the general data, then start a
 * coroutine that waits for AssetBundleManager to fill the shared texture bundle before DoUpdate
 * writes every label and sprite; the Show variants also transition the window in one frame later.
 * The lock toggle saves to LocalSaveManager and refreshes UIMonsterSelector, and the transition
 * methods fire the shown and hidden actions.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Prime31;

public class UIMonsterInfoHelper : MonoBehaviour {
    /// <summary>
    /// Awake overwrites this on every instance, so the instance that wakes last is the one
    /// referenced.
    /// </summary>
    public static UIMonsterInfoHelper Instance { get; private set; }
    public Action MonsterInfoShown;
    public Action MonsterInfoHidden;

    /// <summary>
    /// Holds a monster id or a box id depending on isDictionary; every branch in DoUpdate reads it
    /// in that sense.
    /// </summary>
    private int id;
    private bool isDictionary;

    public UILabel name;
    public UILabel idLabel;

    [SerializeField] private StatsExtensionSwapHandler hpLabel;
    [SerializeField] private StatsExtensionSwapHandler attackLabel;
    [SerializeField] private StatsExtensionSwapHandler speedLabel;

    public UILabel typeLabel;
    public UILabel raceLabel;
    public UISprite raritySprite;
    public UILabel luckLabel;
    public UILabel currentLevelLabel;
    public UILabel maxLevelLabel;
    public SpriteRenderer portraitImageRenderer;
    public SpriteRenderer ballImageRenderer;
    public UISprite shotTypeSprite;

    public UILabel passiveSkillNameLabel;

    public UILabel activeSkillNameLabel;
    public ClippedTextFieldHelper activeSkillDescriptionLabel;
    public UILabel activeSkillCountdownLabel;

    public UILabel reactiveSkillNameLabel;
    public ClippedTextFieldHelper reactiveSkillDescriptionLabel;
    public UILabel reactiveSkillDamageLabel;
    public UISprite reactiveIconSprite;

    [SerializeField] private GameObject separatorLevel;

    /// <summary>
    /// One bundle object is reused for every fetch, so overlapping fetches write into the same
    /// object and whichever finishes last decides the images.
    /// </summary>
    MonsterTextureBundle monsterBundle = new MonsterTextureBundle(); // model info

    [SerializeField] private UIToggle btnLock;

    // other widgets
    [SerializeField] MonsterBoxEXPViewHandler expViewHandler;
    /// <summary>
    /// Set by the UpdateUi methods before the fetch starts and read by DoUpdate after the yield, so
    /// it has to stay unchanged until then.
    /// </summary>
    GeneralMonsterData generalMonsterData; // used for base

    [SerializeField] private WindowTransitionHandler transitionHandler;

    #region BUILT IN
    void Awake() { Instance = this; }

    void Start() { }
    #endregion

    #region UPDATE
    void UpdateUiMonsterBox() {
    }

    // used for feeding this window in DICT. 
    IEnumerator FetchMonsterBundleAndUpdate(int monsterId) {
        // DoUpdate builds sprites from monsterBundle's dictionary and ball textures, so it runs
        // only after this load finishes.
        yield return StartCoroutine(AssetBundleManager.Instance.GetMonsterTextureBundle(monsterId, monsterBundle));
        DoUpdate();
    }

    // used alongside
    IEnumerator FetchUpdateAndShow(int monsterId) {
        yield return StartCoroutine(AssetBundleManager.Instance.GetMonsterTextureBundle(monsterId, monsterBundle));
        DoUpdate();
        yield return new WaitForEndOfFrame(); // gui widget update delays
        TransitionIn();
    }

    void DoUpdate() {
        // Basic Stats
        name.text = generalMonsterData.monsterName;
        // For example, monster id 7 shows as "No.007"; in box mode the number shown is the monster
        // id behind the box, not the box id.
        idLabel.text = "No." + (isDictionary ? id : DBManager.Instance.GetMonsterIdFromBoxId(id)).ToString("D3");

        // Base stats are scaled by level against maxLevel through MonsterGrowthCalculator; box
        // mode also passes the ally's extra HP, attack and speed as a second value.
        if (isDictionary) {
            // g stats
            hpLabel.UpdateFields(MonsterGrowthCalculator.getImprovedBaseHP(generalMonsterData.hp, generalMonsterData.maxHp, generalMonsterData.level, generalMonsterData.maxLevel));
            attackLabel.UpdateFields(MonsterGrowthCalculator.getImprovedBaseATK(generalMonsterData.attack, generalMonsterData.maxAttack, generalMonsterData.level, generalMonsterData.maxLevel));
            speedLabel.UpdateFields(MonsterGrowthCalculator.getImprovedBaseSPD(generalMonsterData.speed, generalMonsterData.maxSpeed, generalMonsterData.level, generalMonsterData.maxLevel));
        } else {
            AllyBoxData allyBoxData = DBManager.Instance.GetMonsterVariableData(id);

            hpLabel.UpdateFields(MonsterGrowthCalculator.getImprovedBaseHP(generalMonsterData.hp, generalMonsterData.maxHp, generalMonsterData.level, generalMonsterData.maxLevel), allyBoxData.extra_hp);
            attackLabel.UpdateFields(MonsterGrowthCalculator.getImprovedBaseATK(generalMonsterData.attack, generalMonsterData.maxAttack, generalMonsterData.level, generalMonsterData.maxLevel), allyBoxData.extra_attack);
            speedLabel.UpdateFields(MonsterGrowthCalculator.getImprovedBaseSPD(generalMonsterData.speed, generalMonsterData.maxSpeed, generalMonsterData.level, generalMonsterData.maxLevel), allyBoxData.extra_speed);
        }

        // monster info
        typeLabel.text = generalMonsterData.type;
        raceLabel.text = generalMonsterData.race;
        // In box mode this is overwritten near the end with the fusion data's extra luck added.
        luckLabel.text = generalMonsterData.luck.ToString();

        // monster rarity
        raritySprite.spriteName = DBManager.Instance.GetRarityClassSpriteName(generalMonsterData.rarity);

        passiveSkillNameLabel.text = generalMonsterData.passiveSkillName;

        activeSkillNameLabel.text = generalMonsterData.activeSkillName;
        activeSkillDescriptionLabel.Init(generalMonsterData.activeSkillDescription);
        activeSkillCountdownLabel.text = generalMonsterData.activeSkillCountdown.ToString();

        reactiveSkillNameLabel.text = generalMonsterData.reactiveSkillName;
        reactiveSkillDescriptionLabel.Init(generalMonsterData.reactiveSkillDescription);
        reactiveSkillDamageLabel.text = generalMonsterData.reactiveSkillDamage.ToString();

        shotTypeSprite.spriteName = DBManager.Instance.GetShotTypeSpriteName(generalMonsterData.shotType);

        // Resolves the monster id the same way as the number label.
        reactiveIconSprite.spriteName = DBManager.Instance.GetReactiveSpriteNameFromMonsterId(
            isDictionary ? id : DBManager.Instance.GetMonsterIdFromBoxId(id));

        int portraitId;
        // Dictionary mode hides the max level, its separator, the lock button and the exp view;
        // box mode shows all of them.
        if (isDictionary) {
            portraitId = id;

            // level information (Dictionary Render)
            currentLevelLabel.text = generalMonsterData.level.ToString();
            separatorLevel.SetActive(false);
            maxLevelLabel.text = string.Empty;

            // update monster lock interface
            btnLock.gameObject.SetActive(false);
            // level+exp stat text
            expViewHandler.gameObject.SetActive(false);
        } else {
            portraitId = DBManager.Instance.GetMonsterIdFromBoxId(id);

            // level information (ABOX Render)
            currentLevelLabel.text = generalMonsterData.level.ToString();
            separatorLevel.SetActive(true);
            maxLevelLabel.text = generalMonsterData.maxLevel.ToString();

            // update monster lock interface
            btnLock.gameObject.SetActive(true);

            // level+exp stat text
            expViewHandler.gameObject.SetActive(true);
        }
        // set portrait image
        portraitImageRenderer.sprite = Sprite.Create(monsterBundle.dictionary, new Rect(0, 0, monsterBundle.dictionary.width, monsterBundle.dictionary.height),
            new Vector2(0.5f, 0.5f), AssetConstants.PixelToUnits(MonsterImageType.Dictionary));

        // set ball image
        ballImageRenderer.sprite = Sprite.Create(monsterBundle.ball, new Rect(0, 0, monsterBundle.ball.width, monsterBundle.ball.height),
            new Vector2(0.5f, 0.5f), AssetConstants.PixelToUnits(MonsterImageType.Ball));

        // The box-only fusion data supplies current exp, current level and extra luck, read by key
        // and cast from double to int, which truncates any fraction.
        if (!isDictionary) {
            // migrated allybox get base data
            Dictionary<string, double> monsterFusionBaseData = DBManager.Instance.GetMonsterFusionBaseData(id);

            // The toggle holds the inverse of the saved lock state, so an unlocked box sets
            // btnLock to true.
            btnLock.value = !LocalSaveManager.Instance.IsAllyBoxLocked(id);
            // set exp
            expViewHandler.UpdateFields((int)monsterFusionBaseData["current_exp"], (int)monsterFusionBaseData["current_level"], generalMonsterData.maxLevel, generalMonsterData.rarity);
            // update luck for allybox
            luckLabel.text = (generalMonsterData.luck + (int)monsterFusionBaseData["extra_luck"]).ToString();
        }
    }
    #endregion

    #region PUBLIC METHODS
    /// <summary>
    /// Box mode also records the box id as seen; the labels change only after the bundle loads, on
    /// a later frame.
    /// </summary>
    public void UpdateUi(int id, bool isDictionary) {
        this.id = id;
        this.isDictionary = isDictionary;

        if (isDictionary) {
            generalMonsterData = DBManager.Instance.GetDictionaryGeneralMonsterData(id);
        } else {
            generalMonsterData = DBManager.Instance.GetBoxGeneralMonsterData(id);
            LocalSaveManager.Instance.SaveSeenMonsterId(id);
        }

        Debug.Log("id fed: " + id);
        StartCoroutine(FetchMonsterBundleAndUpdate(isDictionary ? id : DBManager.Instance.GetMonsterIdFromBoxId(id)));
    }

    /// <summary>
    /// Same loading as UpdateUi, except the coroutine also transitions the window in once the
    /// update is done.
    /// </summary>
    public void UpdateUiAndShow(int id, bool isDictionary) {
        this.id = id;
        this.isDictionary = isDictionary;

        if (isDictionary) {
            generalMonsterData = DBManager.Instance.GetDictionaryGeneralMonsterData(id);
        } else {
            generalMonsterData = DBManager.Instance.GetBoxGeneralMonsterData(id);
            LocalSaveManager.Instance.SaveSeenMonsterId(id);
        }

        StartCoroutine(FetchUpdateAndShow(isDictionary ? id : DBManager.Instance.GetMonsterIdFromBoxId(id)));
    }

    public void UpdateUiAndShowHelper(int helperMonsterId, int helperMonsterLevel) {
        id = helperMonsterId;
        // Helper monsters are shown in dictionary mode, so id is a monster id and the lock and exp
        // widgets stay hidden.
        isDictionary = true;

        generalMonsterData = DBManager.Instance.GetDictionaryGeneralMonsterData(id);
        // Overrides only the level on the loaded data, which drives both the level label and the
        // level-scaled stats.
        generalMonsterData.level = helperMonsterLevel;

        // isDictionary was just set to true, so this always passes id unchanged.
        StartCoroutine(FetchUpdateAndShow(isDictionary ? id : DBManager.Instance.GetMonsterIdFromBoxId(id)));
    }
    #endregion


    #region ON ACTIVITY
    public void ToggleLock() {
        // Branches on the toggle value as it stands when ToggleLock runs: true unlocks with the
        // negative click, false locks with the positive one.
        if (btnLock.value) {
            SoundManager.Instance.Play(SFX.UIButtonClickNegative);

            //we have to unfav
            UnFavMonster();
        } else {
            SoundManager.Instance.Play(SFX.UIButtonClickPositive);

            // we have to fav
            FavMonster();
        }
    }

    /// <summary>
    /// Saves first, then asks UIMonsterSelector to refresh so that it reads the new lock state.
    /// </summary>
    void FavMonster() {
        //save
        LocalSaveManager.Instance.LockAllyBox(id);
        //save done, update
        UIMonsterSelector.Instance.UpdateData();
    }

    void UnFavMonster() {
        //save
        LocalSaveManager.Instance.UnlockAllyBox(id);
        //save done, update
        UIMonsterSelector.Instance.UpdateData();
    }
    #endregion


    #region CLEANUP METHODS
    public void TransitionIn() {
        transitionHandler.TransitionIn();

        // Showing also hides the main bottom UI; TransitionOut does not restore it.
        MainController.Instance.HideBottomUiPart();

        // fire is not a member of Action, so it comes from an extension method in an imported
        // namespace.
        MonsterInfoShown.fire();
    }

    public void TransitionOut() {
        transitionHandler.TransitionOut();
        MonsterInfoHidden.fire();
    }
    #endregion
}

/*
 * Shows the player's monster box as a grid of icons split into pages of fifteen, for several
 * overlay screens that pick monsters from it. Awake builds the icon slots once and pairs each slot
 * with its data container. Each later enable fetches the box ids, sorted by the current sortBy,
 * from DBManager, works out the page count and fills every slot with an icon, a box id and a drag
 * state. The drag state depends on the caller's scene name given to ShowSelector and on the
 * fusion, evolution, team-up and sell managers. While enabled, UpdateData listens to
 * DBManager.dataUpdated so the page redraws when data changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMonsterSelector : MonoBehaviour 
{
    /// <summary>
    /// Set by the first instance to wake; any later copy destroys itself in Awake.
    /// </summary>
    public static UIMonsterSelector Instance;

    public string currentSceneName;
    /// <summary>
    /// Scratch flag for UpdateGroup, reset to true for each slot before that slot's checks run.
    /// </summary>
    bool isDraggable;

    #region Prefab Fields
    /// <summary>
    /// Replaced in PopulateGrid by the generated slots; groupSprites[i] and dataContainers[i]
    /// always describe the same slot.
    /// </summary>
    public List<UITexture> groupSprites = new List<UITexture>();
    #endregion

    #region Internal Variables
    Boomlagoon.JSON.JSONValue playerMonsterData;

    List<MonsterDataForContainer> dataContainers = new List<MonsterDataForContainer>();
    /// <summary>
    /// Box entries for the current sort order; its Count is the monster count shown, and
    /// UpdateGroup pages through it.
    /// </summary>
    public List<SortIntAllyBoxData> idSortData = new List<SortIntAllyBoxData>();

    /// <summary>
    /// Zero-based page index; UpdatePageLabel shows it plus one.
    /// </summary>
    public int currentGroup;
    public int totalGroup;
    #endregion

    #region Outlets
    public UILabel monsterCountLabel;
    public UILabel maxMonsterLabel;
    public UILabel currentPageLabel;
    public UILabel totalPageLabel;
    public Animation hideAnim;
    public UIGrid grid;
    public GameObjectGenerator gameObjectGenerator;
    #endregion

    #region Sorting function
    public GameObject sortOrderGO;
    public SortType sortBy;

    public UILabel sortTypeLabel;

    /// <summary>
    /// Indexed by (int)sortBy in UpdateData, so the order of these keys must follow SortType's
    /// numeric values.
    /// </summary>
    private List<string> sortLocalizeKey = new List<string>
    {
        "OBTAIN",
		"HEALTH_ABBREVIATE",
		"FAVOURITE",
		"ELEMENT",
		"ATTACK_ABBREVIATE",
		"SPEED_ABBREVIATE",
		"LUCK_ABBREVIATE",
		"LEVEL_ABBREVIATE",
		"RARITY"
    };

    /// <summary>
    /// Shared across slots in UpdateGroup; each branch sets it before a possible DisableDrag call
    /// for that slot.
    /// </summary>
    string disableDragReason = string.Empty;
    #endregion

    #region Config
    /// <summary>
    /// Page size; UpdateGroup reads groupSprites[i] and dataContainers[i] for i up to this value
    /// minus one, so at least this many slots must be generated.
    /// </summary>
    int maxMonsterPerGroup = 15;
    #endregion

    /// <summary>
    /// The first OnEnable happens during startup, before Start hides the object, and must skip the
    /// refresh.
    /// </summary>
    bool _isFirstTimeEnabled = true;

    /// <summary>
    /// Monster Sorting
    /// 
    /// How it works:
    /// Sorting is done when opening buildup box screen and the current sortType is saved in sortBy and
    /// will persist throughout opened screens
    /// </summary>
    void Awake () 
    {
        if(Instance != null)
        {
            // Keeps a single selector alive when a scene that also contains one is loaded.
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        Instance = this;

        // Must run before the loop below, which reads the generated slots rather than the list set
        // in the inspector.
        PopulateGrid();

        for(int i = 0; i < groupSprites.Count; i++)
        {
            dataContainers.Add(groupSprites[i].gameObject.GetComponent<MonsterDataForContainer>());
        }
    }

    void Start()
    {
        // Starts hidden; ShowSelector enables it when an overlay needs it.
        gameObject.SetActive(false);
    }

    void PopulateGrid()
    {
        groupSprites = gameObjectGenerator.GenerateAndRetrieveListAsComponent<UITexture>(new Vector3(0.0008802817f, 0.0008802817f));
        grid.Reposition();
    }

    void OnEnable()
    {
        if(_isFirstTimeEnabled)
        {
            _isFirstTimeEnabled = false;
            return;
        }
		
		// Runs before UpdateData so the page clamp there works on the reset page.
		ResetView();
        UpdateData();
        // Paired with the removal in OnDisable, so each show and hide cycle adds exactly one
        // handler.
        DBManager.Instance.dataUpdated += UpdateData;
    }

    void OnDisable()
    {
        // Closes the sort menu so it isn't left open the next time the selector is shown.
        HideOrderSelection();
        DBManager.Instance.dataUpdated -= UpdateData;
    }

    IEnumerator HideComplete()
    {
        // Gives the exit animation started in HideSelector half a second before the object is
        // deactivated.
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }

    void UpdateMonsterCountLabel()
    {
        monsterCountLabel.text = idSortData.Count.ToString();

        TweenColor tween = monsterCountLabel.GetComponent<TweenColor>();
        // A full box keeps the count label's colour tween running; otherwise the tween is rewound,
        // stopped and the label redrawn.
        if(DBManager.Instance.isMonsterBoxFull())
        {
            tween.enabled = true;
            tween.PlayForward();
            tween.ResetToBeginning();
        }
        else
        {
            tween.PlayForward();
            tween.ResetToBeginning();
            tween.enabled = false;
            monsterCountLabel.MarkAsChanged();
        }
    }

    void UpdatePageLabel()
    {
        currentPageLabel.text = (currentGroup + 1).ToString();
        totalPageLabel.text = totalGroup.ToString();
    }
	
	bool needToResetView = true;
	
	/// <summary>
	/// needToResetView works as a one-shot flag: ShowSelector(name, false) keeps the current page
	/// for one opening, after which the flag goes back to true.
	/// </summary>
	void ResetView()
	{
		if(needToResetView)
		{
			currentGroup = 0;
		}
		needToResetView = true;
	}

    public void UpdateData()
    {
        playerMonsterData = DBManager.Instance.GetPlayerData()["ally_boxes"];
        sortTypeLabel.text = Localization.Get(sortLocalizeKey[(int)sortBy]);

        // There is no default case, so a sortBy value not listed leaves idSortData as it was.
        switch(sortBy)
        {
            case SortType.Obtained: 
                                 idSortData = DBManager.Instance.GetMonsterBoxIdsSortByObtained();
                                 break;
            case SortType.Hp:
                                 idSortData = DBManager.Instance.GetMonsterBoxIdsSortByHp();
                                 break;
            case SortType.Favourite:
                                 idSortData = DBManager.Instance.GetMonsterBoxIdsSortByFavourite();
                                 break;
            case SortType.Element:
                                 idSortData = DBManager.Instance.GetMonsterBoxIdsSortByElement();
                                 break;
            case SortType.Atk:
                                 idSortData = DBManager.Instance.GetMonsterBoxIdsSortByAtk();
                                 break;
            case SortType.Spd:
                                 idSortData = DBManager.Instance.GetMonsterBoxIdsSortBySpd();
                                 break; 
            case SortType.Luk:
                                 idSortData = DBManager.Instance.GetMonsterBoxIdsSortByLuk();
                                 break;
            case SortType.Lv:
                                 idSortData = DBManager.Instance.GetMonsterBoxIdsSortByLv();
                                 break;
            case SortType.Rarity:
                                 idSortData = DBManager.Instance.GetMonsterBoxIdsSortByRarity();
                                 break;                                                                                                                       
        }

        // Example: 31 monsters give 31 / 15 = 2.07, rounded up to 3 pages; an empty box gives 0
        // pages.
        totalGroup = Mathf.CeilToInt((float)idSortData.Count / maxMonsterPerGroup);
        maxMonsterLabel.text = DBManager.Instance.GetPlayerData()["ally_box_capacity"].Number.ToString();
        // Clamps the page after a data change: with 3 pages, page 4 becomes 2; with 0 pages,
        // Max(0, -1) keeps it at 0.
        currentGroup = Mathf.Min(Mathf.Max(0, totalGroup - 1), currentGroup);
        UpdateBoxInfo();


    }
	
	/// <summary>
	/// Labels first, then slots, then Reposition so the grid lays out only the slots left active.
	/// </summary>
	public void UpdateBoxInfo()
	{
        UpdateMonsterCountLabel();
        UpdatePageLabel();
        UpdateGroup();
        grid.Reposition();
	}
	
	public virtual void UpdateGroup()
	{
        // Example: page 2 shows entries 30 to 44 of idSortData.
        int startingIndex = currentGroup * maxMonsterPerGroup;
        int monsterIndex = 0;

		for(int i = 0; i < maxMonsterPerGroup; i++)
		{
            monsterIndex = startingIndex + i;
            isDraggable = true;
            if(monsterIndex < idSortData.Count)
            {
                groupSprites[i].mainTexture = AssetBundleManager.Instance.GetMonsterIcon(idSortData[startingIndex + i].monsterId);
                dataContainers[i].boxId = idSortData[startingIndex + i].id;
                dataContainers[i].UpdateLock();
                dataContainers[i].UpdateNewStatus();
                dataContainers[i].UpdateLevel();

                // Tutorial scenes show the icons but block clicks on them.
                if(currentSceneName.Contains("Tutorial"))
                {
                    dataContainers[i].DisableClick();
                }
                else
                {
                    dataContainers[i].EnableClick();
                }

                // First check: whether the monster is already used by the calling screen's own
                // manager.
                if(currentSceneName == "Team Up Overlay")
                {
                    isDraggable = CheckTeamUpButtonStatus(dataContainers[i].boxId);
                    disableDragReason = Localization.Get("SELECTOR_REASON_IN_PARTY");
                }
                else if(currentSceneName.Contains("Fusion Overlay"))
                {
                    isDraggable = CheckFusionButtonStatus(dataContainers[i].boxId);
                    disableDragReason = Localization.Get("SELECTOR_REASON_USED");
                }
                else if(currentSceneName.Contains("Evolution Overlay"))
                {
                    isDraggable = CheckEvolutionButtonStatus(dataContainers[i].boxId);

                    // A monster with no evolution data can't be dragged into evolution at all,
                    // whatever the first check found.
                    if(DBManager.Instance.GetMonsterEvolutionData(dataContainers[i].boxId) == null)
                    {
                        isDraggable = false;
                        disableDragReason = Localization.Get("SELECTOR_REASON_FINAL_FORM");
                    }
                    else
                    {
                        disableDragReason = Localization.Get("SELECTOR_REASON_USED");
                    }
                }
                else if(currentSceneName == "Sell Overlay")
                {
                    isDraggable = CheckSellStatus(dataContainers[i].boxId);
                    disableDragReason = Localization.Get("SELECTOR_REASON_TO_SELL");
                }

                // Second check for every scene but team up: party members and locked boxes can
                // only be dragged in fusion, while its base slot is empty, and in evolution.
                if(isDraggable)
                {
                    if(currentSceneName != "Team Up Overlay")
                    {
                        if(DBManager.Instance.IsMonsterPartOfAnyParty(dataContainers[i].boxId))
                        {
                            if(currentSceneName.Contains("Fusion Overlay"))
                            {
                                if(FusionManager.Instance.IsBaseFilled())
                                {
                                    isDraggable = false;
                                }
                                else
                                {
                                    dataContainers[i].EnableDrag(Localization.Get("SELECTOR_REASON_IN_PARTY"));
                                }
                            }
                            else if(currentSceneName.Contains("Evolution Overlay"))
                            {
                                dataContainers[i].EnableDrag(Localization.Get("SELECTOR_REASON_IN_PARTY"));
                            }
                            else
                            {
                                isDraggable = false;
                            }
                            // Overwrites the reason for every party member, including the fusion
                            // case where the base is filled.
                            disableDragReason = Localization.Get("SELECTOR_REASON_IN_PARTY");
                        }
                        else if(LocalSaveManager.Instance.IsAllyBoxLocked(dataContainers[i].boxId))
                        {
                            if(currentSceneName.Contains("Fusion Overlay"))
                            {
                                if(FusionManager.Instance.IsBaseFilled())
                                {
                                    isDraggable = false;
                                    disableDragReason = Localization.Get("SELECTOR_REASON_LOCKED");
                                }
                                else
                                {
                                    dataContainers[i].EnableDrag();
                                }
                            }
                            else if(currentSceneName.Contains("Evolution Overlay"))
                            {
                                dataContainers[i].EnableDrag();
                            }
                            else
                            {
                                isDraggable = false;
                                disableDragReason = Localization.Get("SELECTOR_REASON_LOCKED");
                            }
                        }
                        else
                        {
                            dataContainers[i].EnableDrag();
                        }
                    }
                    else
                    {
                        dataContainers[i].EnableDrag();
                    }
                }

                // Each draggable path above has already called EnableDrag, so only blocked slots
                // reach here, with the last reason set.
                if(!isDraggable)
                {
                    dataContainers[i].DisableDrag(disableDragReason);
                }

                groupSprites[i].gameObject.SetActive(true);
            }
            else
            {
                // Slots past the end of the list are hidden, so the last page may show fewer than
                // fifteen.
                groupSprites[i].gameObject.SetActive(false);
            }
        }
	}

    /// <summary>
    /// True when the evolution screen isn't already using this box.
    /// </summary>
    public bool CheckEvolutionButtonStatus(int boxId)
    {
        return !EvolutionManager.Instance.IsBeingUsed(boxId);
    }

    /// <summary>
    /// True when the box is neither a fusion material nor the fusion base.
    /// </summary>
    public bool CheckFusionButtonStatus(int boxId)
    {
        return !(FusionManager.Instance.IsMonsterPartOfMaterial(boxId) || FusionManager.Instance.IsMonsterTheBase(boxId));
    }

    /// <summary>
    /// True when the box isn't in the party being set up.
    /// </summary>
    public bool CheckTeamUpButtonStatus(int boxId)
    {
        return !TeamUpManager.Instance.IsMonsterPartOfCurrentPartySetup(boxId);
    }

    /// <summary>
    /// True when the box isn't already marked for selling.
    /// </summary>
    public bool CheckSellStatus(int boxId)
    {
        return !SellManager.Instance.IsMonsterMarkedForSelling(boxId);
    }

	public void OnButtonPressedRight()
	{
		// Stops on the last page; with zero pages it also returns at once.
		if(currentGroup + 1 >= totalGroup)
			return;
		
		currentGroup++;

        UpdateBoxInfo();
	}
	
	public void OnButtonPressedLeft()
	{
		// Stops on the first page, so currentGroup never goes below zero.
		if(currentGroup == 0)
			return;
		
		currentGroup--;

        UpdateBoxInfo();
	}
	
    public void ShowSelector(string callerSceneName, bool needToResetView)
    {
        // Read by ResetView in the OnEnable that the call below triggers.
        this.needToResetView = needToResetView;
        ShowSelector(callerSceneName);
    }

    public void ShowSelector(string callerSceneName)
    {
        // Set before enabling, because OnEnable goes through UpdateGroup, which reads this name.
        currentSceneName = callerSceneName;
        // Off first, so a selector still showing or hiding stops its pending hide and refreshes.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public void HideSelector()
    {
        // Cleared at once, so a refresh during the exit animation matches no scene branch.
        currentSceneName = string.Empty;
        hideAnim.Play("anim_horizontalExit01");
        // StartCoroutine needs an active object, so an already hidden selector is left as it is.
        if(gameObject.activeInHierarchy)
        {
            StartCoroutine(HideComplete());
        }
    }

    #region Sorting functions
    public void ShowOrderSelection()
    {
        sortOrderGO.SetActive(true);
    }

    public void HideOrderSelection()
    {
        sortOrderGO.SetActive(false);
    }

    /// <summary>
    /// Refreshes with the new sort before closing the menu.
    /// </summary>
    public void CompleteSort()
    {
        UpdateData();
        HideOrderSelection();
    }

    /// <summary>
    /// Each sort button sets sortBy, which persists across openings, then refreshes through
    /// CompleteSort.
    /// </summary>
    public void SortByHp()
    {
        sortBy = SortType.Hp;
        CompleteSort();
    }

    public void SortByObtained()
    {
        sortBy = SortType.Obtained;
        CompleteSort();
    }

    public void SortByFavourite()
    {
        sortBy = SortType.Favourite;
        CompleteSort();
    }

    public void SortByElement()
    {
        sortBy = SortType.Element;
        CompleteSort();
    }

    public void SortByAtk()
    {
        sortBy = SortType.Atk;
        CompleteSort();
    }

    public void SortBySpd()
    {
        sortBy = SortType.Spd;
        CompleteSort();
    }

    public void SortByLuk()
    {
        sortBy = SortType.Luk;
        CompleteSort();
    }

    public void SortByLv()
    {
        sortBy = SortType.Lv;
        CompleteSort();
    }

    public void SortByRarity()
    {
        sortBy = SortType.Rarity;
        CompleteSort();
    }
    #endregion
}

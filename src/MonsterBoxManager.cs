/*
 * Pages through monster icons in two modes: the player's box, sorted by a chosen stat, and a
 * dictionary of all monsters showing which ones were acquired. Init builds a fixed set of icon
 * slots, loads the data for the mode, works out the page count and draws the first page.
 * UpdateGroup then refills the slots for currentGroup whenever the page, the sort order or the
 * info view changes. Sort buttons set sortBy and redraw, and the info panel's hidden event brings
 * the box back and redraws it.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using P31.Localization.Internal;
using UnityEngine;

public enum SortType
{
    Obtained,
    Hp,
    Favourite,
    Element,
    Atk,
    Spd,
    Luk,
    Lv,
    Rarity,
}
public class MonsterBoxManager : SceneOverlayManager
{
    public static MonsterBoxManager Instance;
    /// <summary>
    /// Indexed by (int)sortBy, so the entries must stay in the same order as SortType.
    /// </summary>
    private List<string> sortLocalizeKey = new List<string>{
        "OBTAIN",
        "HEALTH_ABBREVIATE",
        "FAVOURITE",
        "ELEMENT" ,
        "ATTACK_ABBREVIATE",
        "SPEED_ABBREVIATE",
        "LUCK_ABBREVIATE",
        "LEVEL_ABBREVIATE",
        "RARITY" 
    };
    /// <summary>
    /// Slots per page in box mode; Init lowers it to 25 for the dictionary.
    /// </summary>
    private int maxMonsterPerGroup = 30;

    private int totalMonster;
    public int currentGroup;
    private int totalGroup;
    public bool isDictionary = false;

    public List<IconHelper> monsterIcons = new List<IconHelper>();
    public UILabel monsterCountLabel;
    public UILabel currentPageLabel;
    public UILabel totalPageLabel;
    public JSONArray monsterBoxData;
    public List <SortIntAllyBoxData> idSortData= new List<SortIntAllyBoxData>();
    public UILabel unitLabel;
    public GameObject sortOrderGO;
    public SortType sortBy;
    public UILabel sortTypeLabel;
    public GameObjectGenerator generator;
    public UIGrid grid;
    private JSONObject playerData;
    public Gui_startTransition mainViewTransition;
    public Gui_startTransition titleTransition;
    
    private List<int> monsterIdAcquired = new List<int>();

    [SerializeField]
    private MultiWindowTransitionHandler transitionHandler;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    protected override void Start ()
    {
        GA.API.Design.NewEvent( CustomDesignEvent.GenerateNavigationEvent( (isDictionary ? NavigationType.Monster_Dictionary : NavigationType.Monster_Box ) ) );
        base.Start();  
        Init();
	}

    void Init()
    {
        // Subscribed here and removed in OnDestroy.
        UIMonsterInfoHelper.Instance.MonsterInfoHidden += HideMonsterInfo;

        PopulateGrid();
        playerData = DBManager.Instance.GetPlayerData();
    
        if(!isDictionary)
        {         
            monsterBoxData = playerData["ally_boxes"].Array;
            totalMonster = monsterBoxData.Length;   
            monsterCountLabel.text = totalMonster.ToString("D2") + "/" + ((int)playerData["ally_box_capacity"].Number).ToString("D2");
            // Pages round up, e.g. 61 monsters at 30 per page give 3 pages; with no monsters there
            // are 0 pages.
            totalGroup = Mathf.CeilToInt((float)totalMonster / (float)maxMonsterPerGroup);      
            totalPageLabel.text = "/" + totalGroup.ToString("D2");           
        }
        else
        {
            // Set before the page count below, so dictionary pages use 25 slots.
            maxMonsterPerGroup = 25;
            monsterBoxData = DBManager.Instance.GetAllMonsterData();
            // Read once here; UpdateGroup checks this list to mark each dictionary entry as
            // acquired.
            monsterIdAcquired.AddRange( LocalSaveManager.Instance.allyDictionaryIds );
            totalMonster = monsterBoxData.Length;   
            monsterCountLabel.text = monsterIdAcquired.Count.ToString("D2") + "/" + totalMonster.ToString("D2");
            totalGroup = Mathf.CeilToInt((float)totalMonster / (float)maxMonsterPerGroup);      
            totalPageLabel.text = "/" + totalGroup.ToString("D2");           
        }
        UpdateGroup();
    }

    void OnDestroy()
    {
        UIMonsterInfoHelper.Instance.MonsterInfoHidden -= HideMonsterInfo;
    }

    private void PopulateGrid()
    {
        // UpdateGroup indexes these icons up to maxMonsterPerGroup - 1, so the generator must
        // produce at least that many.
        monsterIcons = new List<IconHelper>(generator.GenerateAndRetrieveListAsComponent<IconHelper>());
        for (int i = 0; i < monsterIcons.Count; i++) {
            monsterIcons[i].SetClickable(true);
        }
        grid.Reposition();
    }

    public void UpdateGroup()
    {
        // First entry of the page, e.g. page index 2 at 30 per page starts at 60.
        int startingIndex = currentGroup * maxMonsterPerGroup;

        if(!isDictionary)
        {
            sortTypeLabel.text = Localization.Get(sortLocalizeKey[(int)sortBy]);
            
            if( sortBy == SortType.Obtained)
            {
                // The sorted list is fetched again on every redraw rather than kept from the last
                // sort.
                idSortData = DBManager.Instance.GetMonsterBoxIdsSortByObtained();
            }
            else if(sortBy == SortType.Hp)
            {
                idSortData = DBManager.Instance.GetMonsterBoxIdsSortByHp();
            }
            else if(sortBy == SortType.Favourite) 
            {
                idSortData = DBManager.Instance.GetMonsterBoxIdsSortByFavourite();
            }
            else if(sortBy == SortType.Element) 
            {
                idSortData = DBManager.Instance.GetMonsterBoxIdsSortByElement();
            }
            else if(sortBy == SortType.Atk) 
            {
                idSortData = DBManager.Instance.GetMonsterBoxIdsSortByAtk();
            }
            else if(sortBy == SortType.Spd) 
            {
                idSortData = DBManager.Instance.GetMonsterBoxIdsSortBySpd();
            }
            else if(sortBy == SortType.Luk) 
            {
                idSortData = DBManager.Instance.GetMonsterBoxIdsSortByLuk();
            }
            else if(sortBy == SortType.Lv)  
            {
                idSortData = DBManager.Instance.GetMonsterBoxIdsSortByLv();
            }
            else if(sortBy == SortType.Rarity)  
            {
                idSortData = DBManager.Instance.GetMonsterBoxIdsSortByRarity();
            }
        }
        else
        {
            // Dictionary entries are numbered from 1, so page 0 covers ids 1 to 25 and page 1
            // covers 26 to 50.
            startingIndex++;
        }

        int monsterIndex = 0;
        string unit = string.Empty;
        for(int i= 0; i < maxMonsterPerGroup; i++)
        {
            monsterIndex = startingIndex + i;
            unit = string.Empty;
            // In the dictionary the bound is Length + 1 because ids are shifted by one; with 100
            // monsters the last shown id is 100. Slots past the end are hidden.
            if(monsterIndex < (isDictionary ? monsterBoxData.Length+1 : idSortData.Count) )
            {
                if(!isDictionary)
                {
                    monsterIcons[i].AssignBoxId(idSortData[startingIndex +i].id);
                    monsterIcons[i].SetUiForAllyBox(idSortData[startingIndex +i].monsterId);
                }
                else
                {
                    // The dictionary passes the id itself, and the acquired flag comes from the
                    // local save list.
                    monsterIcons[i].SetUiForDictionary(startingIndex + i, monsterIdAcquired.Contains(startingIndex + i));
                }
                monsterIcons[i].gameObject.SetActive(true);
            }
            else
            {
                monsterIcons[i].gameObject.SetActive(false);
            }
        }
        
        
        // Shown 1-based and padded, so page index 0 reads "01".
        currentPageLabel.text = (currentGroup + 1).ToString("D2"); 
    }

    public void OnButtonPressedRight()
    {
        // Stops at the last page; with 0 pages this also blocks moving right.
        if(currentGroup+1 >= totalGroup)
            return;
            
        currentGroup+=1;
        UpdateGroup();
    }

    public void OnButtonPressedLeft()
    {
        if(currentGroup-1 < 0)
            return;

        currentGroup-=1;
        UpdateGroup();
    }

    public void ShowMonsterInfo(int id)
    {
        Debug.Log(id);

        // The info panel is filled before the box transitions out.
        UIMonsterInfoHelper.Instance.UpdateUiAndShow(id, isDictionary);

        transitionHandler.TransitionOut();
        MainController.Instance.HideBottomUiPart();
    }

    public void HideMonsterInfo()
    {
        transitionHandler.TransitionIn();
        // Redraws the current page on return, fetching the sort list again in box mode.
        UpdateGroup();
        MainController.Instance.HideTopUiPart();
        MainController.Instance.ShowBottomUiPart();
    }

    public void ShowOrderSelection()
    {
        sortOrderGO.SetActive(true);
    }

    public void HideOrderSelection()
    {
         sortOrderGO.SetActive(false);
    }

    /// <summary>
    /// Every sort button goes through here: it redraws with the new order and closes the selection
    /// panel; currentGroup is kept, not reset to the first page.
    /// </summary>
    public void CompleteSort()
    {
        UpdateGroup();
        HideOrderSelection();
    }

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
}

/*
 * Runs the team-up screen, whose parties sit in a scroll view centered on one child at a time.
 * Start loads each party's box ids from player data into its slots manager, greys the confirm
 * button and subscribes to the monster info events to swap windows. The current party comes from
 * the centered child's name once centering finishes. Edits set TeamHasChanged, which enables
 * confirm. UpdateTeamFormation then sends every party's box ids and clears the flag on success.
 */
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class TeamUpManager : MonoBehaviour
{
    public static TeamUpManager Instance;
    public List<TeamUpSlotsManager> slotManagers = new List<TeamUpSlotsManager>();
	public UICenterOnChild centerOnChild;
    public UILabel currentPartyLabel;
    public UILabel totalHealth;
    public int currentParty = 0;
    public UIScrollView scrollView;
	protected bool teamHasChanged = false;

    public UIButton confirmButton;
	[SerializeField]
    private MultiWindowTransitionHandler mainTransitionHandler;
    public UiShowMonsterInfo uiShowMonsterInfo;
    #region Properties
    /// <summary>
    /// Setting true enables confirm only on the first change but refreshes the selector group every
    /// time. Setting false acts only when a change is pending.
    /// </summary>
    public bool TeamHasChanged
	{
		get{
			return teamHasChanged;
		}
		set{
			if (value)
			{
				if(!teamHasChanged)
				{
					confirmButton.collider.enabled = true;
					confirmButton.UpdateColor(true, true);
					teamHasChanged = true;				
				}
				
				if(UIMonsterSelector.Instance != null)
				{
					UIMonsterSelector.Instance.UpdateGroup();
				}				
			}
			else
			{
				if(teamHasChanged)
				{
					confirmButton.collider.enabled = false;
					confirmButton.UpdateColor(false, true);
					teamHasChanged = false;
					if(UIMonsterSelector.Instance != null)
					{
						UIMonsterSelector.Instance.UpdateGroup();
					}	
				}				
			}
		}
	}
    #endregion
    #region MonoBehaviour functions
    void Awake()
    {
        Instance = this;
    }
    protected virtual void  Start () 
	{
		GA.API.Design.NewEvent(CustomDesignEvent.GenerateNavigationEvent(NavigationType.TeamUp));
        if (MainController.Instance != null)
        {
            MainController.Instance.HideTopUiPart();
        }
		InitializeTeamData();
        UpdatePartyLabels();
        confirmButton.collider.enabled = false;
		confirmButton.UpdateColor(false, true);
		
		if(UIMonsterSelector.Instance != null)
		{
			UIMonsterSelector.Instance.ShowSelector(gameObject.name);
			UIMonsterSelector.Instance.UpdateData();
		}
		
		// Recentering waits one frame.
		StartCoroutine(UpdateScrollView());
        // These subscriptions are added in Start and removed in OnDestroy, while the centering
        // listener follows enable and disable.
        UIMonsterInfoHelper.Instance.MonsterInfoHidden += TransitionIn;
        UIMonsterInfoHelper.Instance.MonsterInfoShown += TransitionOut;
    }

    void OnDestroy()
    {
        UIMonsterInfoHelper.Instance.MonsterInfoHidden -= TransitionIn;
        UIMonsterInfoHelper.Instance.MonsterInfoShown -= TransitionOut;
    }

    public void TransitionIn()
    {
        UIMonsterSelector.Instance.ShowSelector(gameObject.name, false);
        MainController.Instance.HideTopUiPart();
        MainController.Instance.ShowBottomUiPart();
        mainTransitionHandler.TransitionIn();
    }

    public void TransitionOut()
    {
        UIMonsterSelector.Instance.HideSelector();
        mainTransitionHandler.TransitionOut();
    }

    private IEnumerator UpdateScrollView()
	{		
		yield return null;
		centerOnChild.Recenter();
    }

    void OnEnable()
    {
        centerOnChild.onFinished += OnCenterComplete;        
    }

    void OnDisable()
    {
        centerOnChild.onFinished -= OnCenterComplete;
        MainController.Instance.ShowTopUiPart();
        if (UIMonsterSelector.Instance != null)
        {
            UIMonsterSelector.Instance.gameObject.SetActive(false);
        }
    }
    #endregion
    void OnCenterComplete()
    {
        // A centered object named "Gui_panel_teamUp_partySlot2" gives currentParty 2 and the label
        // "3 / 5". Any other name suffix makes int.Parse throw.
        currentParty = int.Parse(centerOnChild.centeredObject.name.Replace("Gui_panel_teamUp_partySlot", string.Empty));
        UpdatePartyLabels();
        UIMonsterSelector.Instance.UpdateGroup();
    }

    void InitializeTeamData()
    {
        JSONObject playerData = DBManager.Instance.GetPlayerData();
        List<string> texturePaths = new List<string>();
        List<int> boxIds = new List<int>();

        for (int k = 0;  k < slotManagers.Count; k++)
        {

            // Player data must hold at least slotManagers.Count parties. boxIds[i] lines up with i
            // because the list is cleared after each party.
            for (int i = 0; i < playerData["parties"].Array[k].Obj["monster_box_id"].Array.Length; i++)
            {
                boxIds.Add((int)playerData["parties"].Array[k].Obj["monster_box_id"].Array[i].Number);
                texturePaths.Add(DBManager.Instance.GetMonsterImageFilePath(DBManager.Instance.GetMonsterIdFromBoxId(boxIds[i]), MonsterImageType.Icon));
            }
            // InitContainers copies the ids, so clearing the shared lists afterwards leaves that
            // party intact.
            slotManagers[k].InitContainers(texturePaths, boxIds);
            texturePaths.Clear();
            boxIds.Clear();  
        }
    }

    private void UpdatePartyLabels()
    {
        // The total of five parties is fixed text.
        currentPartyLabel.text = (currentParty + 1) + " / 5";
        totalHealth.text = slotManagers[currentParty].GetTotalHealth() + "";
    }

    private void SuccessUpdateTeam(string data)
    {
        TeamHasChanged = false;
        DBManager.Instance.UpdatePlayerData(data); 
    }

    private void FailedUpdateTeam(string error)
    {        
        // On failure TeamHasChanged stays true, so confirm remains available for another try.
        LoadingTransitionHandler.Instance.ShowOkErrorWindow();
    }

    public void UpdateTeamFormation()
    {
        List<List<int>> teamFormation = new List<List<int>>();
        for (int i = 0;i < slotManagers.Count; i++)
        {
            // Each slots manager's own boxIds list is passed, in party order.
            teamFormation.Add(slotManagers[i].boxIds);
        }        
        StartCoroutine(NetworkManager.Instance.UpdatePlayerDataForTeamUp(teamFormation, SuccessUpdateTeam, FailedUpdateTeam));

    }

    public bool IsMonsterPartOfCurrentPartySetup(int boxId)
    {
        // Checks only the first three ids of the current party, which must hold at least three.
        for(int i = 0; i < 3; i ++)
        {
            if(slotManagers[currentParty].boxIds[i] == boxId)
            {
                return true;
            }
        }
        return false;
    }

    public void ShowMonsterInfo(int boxId)
    {
        TransitionOut();
        UIMonsterInfoHelper.Instance.UpdateUiAndShow(boxId, false);
    }

}

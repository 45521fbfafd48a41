/*
 * Builds the mission list as a grid of buttons from the player's mission data, and swaps between
 * that list and the mission info screen. SetupList adds buttons for activated, then completed,
 * then claimed missions. After a claim, UpdateGrid destroys them all and runs SetupList again. The
 * static Instance, set in Awake, is how MissionInfoScreen calls back into this manager.
 */
using UnityEngine;
using Boomlagoon.JSON;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour 
{
    public static MissionManager Instance;
    public MissionInfoScreen missionInfo;
    public UIGrid grid; 
    public MissionButton buttonActivatedMission;
    public MissionButton buttonCompletedMission;
    public List<MissionButton> buttonInstances;
    public Gui_startTransition missionView;
    
    private void Awake()
    {
        Instance = this;   
    }
    
    protected virtual void Start () 
    {
        GA.API.Design.NewEvent( CustomDesignEvent.GenerateNavigationEvent( NavigationType.Mission ) );
        // With sorting on, the grid orders its children by name, and SetupList sets those names
        // from the child count.
        grid.sorted = true;
        SetupList();
    }

    protected virtual void SetupList()
    {
        JSONObject missionData = DBManager.Instance.GetPlayerMissionData();
        
        for(int i=0; i<missionData["activated"].Array.Length; i++) {
            buttonInstances.Add(Instantiate(buttonActivatedMission) as MissionButton);
            AddToGrid(buttonInstances[buttonInstances.Count - 1]);
            // The name is the child count padded to three digits, e.g. "004" for the fourth child,
            // so later buttons sort after earlier ones. During UpdateGrid the destroyed buttons
            // still count until the frame ends, so numbering then continues past them.
            buttonInstances[buttonInstances.Count - 1].gameObject.name = grid.transform.childCount.ToString("D3");
            buttonInstances[buttonInstances.Count - 1].SetupMissionActivated((int)missionData["activated"].Array[i].Number);            
            buttonInstances[buttonInstances.Count - 1].gameObject.SetActive(true);            
        }
        
        for(int i=0; i<missionData["completed"].Array.Length; i++) {                                 
            buttonInstances.Add(Instantiate(buttonCompletedMission) as MissionButton);
            AddToGrid(buttonInstances[buttonInstances.Count - 1]);
            buttonInstances[buttonInstances.Count - 1].gameObject.name = grid.transform.childCount.ToString("D3");
            buttonInstances[buttonInstances.Count - 1].SetupMissionCompleted((int)missionData["completed"].Array[i].Number);            
            buttonInstances[buttonInstances.Count - 1].gameObject.SetActive(true);        
        }
        
        for(int i=0; i<missionData["claimed"].Array.Length; i++) {                                 
            buttonInstances.Add(Instantiate(buttonCompletedMission) as MissionButton);
            AddToGrid(buttonInstances[buttonInstances.Count - 1]);
            buttonInstances[buttonInstances.Count - 1].gameObject.name = grid.transform.childCount.ToString("D3");
            // Claimed missions reuse the completed-mission prefab, with the extra true argument
            // passed to its setup.
            buttonInstances[buttonInstances.Count - 1].SetupMissionCompleted((int)missionData["claimed"].Array[i].Number, true);            
            buttonInstances[buttonInstances.Count - 1].gameObject.SetActive(true);        
        }
    }

    protected void AddToGrid(MissionButton button)
    {
        button.transform.parent = grid.transform;
        // Reparenting keeps the world transform, so the local scale is reset to one to match the
        // grid.
        button.transform.localScale = Vector3.one;    
    }
    
    public virtual void ShowMissionInfo(int missionId)
    {
        // The info is filled in before the screen becomes visible, so it appears with this
        // mission's data.
        missionInfo.SetupInfo(missionId); 
        missionView.TransitionExit();
        missionInfo.gameObject.SetActive( true );
    }
    
    public virtual void HideMissionInfo()
    {
        missionView.StartTransition();
        missionInfo.gameObject.SetActive( false );
        // This is where input disabled by MissionInfoScreen.AddReward is turned back on after a
        // successful claim.
        SceneManager.Instance.EnableAllInput();        
        grid.Reposition();
    }
    
    public void UpdateGrid()
    {
        for(int i=0; i<buttonInstances.Count; i++) 
        {
            Destroy(buttonInstances[i].gameObject);
        }
        
        buttonInstances.Clear();
        
        SetupList();
    }
}

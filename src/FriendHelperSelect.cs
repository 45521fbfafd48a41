/*
 * Lists helpers from the DB manager once at Start and lays out the list again each time the panel
 * is enabled. Choosing a helper tells the map manager, sets isGoToConfirmation and deactivates the
 * panel. Deactivate starts DelayDeactivate, which goes to quest confirmation at once when the flag
 * is set; otherwise Deactivate returns to quest or event quest selection. Viewing a helper's
 * monster hides this panel until the monster info helper reports it closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendHelperSelect : MonoBehaviour 
{
	public FriendButton button;
	private FriendButton helperButton;
	
	public UIGrid grid;
    public UIScrollView scrollView;
    
    public GameObject backgroundGO;
    
    /// <summary>
    /// Set by HelperSelected before Deactivate and cleared only after the half-second delay; it
    /// decides whether leaving goes forward to confirmation or back to selection.
    /// </summary>
    private bool isGoToConfirmation;
    
    public GameObject monsterInfoBackgroundGO;
    
	private void Start()
	{
		PopulateHelpers();
	}
    
	private void OnEnable()
	{
		backgroundGO.SetActive(true);
		grid.Reposition();
		StartCoroutine(ScrollViewReposition());
	}

	IEnumerator ScrollViewReposition()
	{
		yield return null;
		scrollView.ResetPosition();
	}
    
	private void PopulateHelpers()
	{
        Boomlagoon.JSON.JSONArray jsonArrayResult = DBManager.Instance.GetHelperData();

		Boomlagoon.JSON.JSONObject helperData;
        for (int i = 0; i < jsonArrayResult.Length; ++i)
        {
            helperData = new Boomlagoon.JSON.JSONObject(jsonArrayResult[i].Obj);
            helperButton = Instantiate(button) as FriendButton;

            // A monster id of 0 is replaced with 1 before SetFriend, so the button's icon and
            // monster info use monster 1.
            if ((int)helperData["monster_id"].Number == 0)
            {
                helperData["monster_id"] = new Boomlagoon.JSON.JSONValue(1d);
            }

            helperButton.SetFriend(helperData["player_name"].Str, (int)helperData["current_level"].Number, helperData["is_friend"].Boolean, (int)helperData["monster_id"].Number, (int)helperData["monster_level"].Number);   
            helperButton.transform.parent = grid.transform;
            // Two-digit row index, e.g. "03", which FriendButton parses back when the row is
            // chosen.
            helperButton.name = i.ToString("D2");
            helperButton.transform.parent = grid.transform;
            helperButton.transform.localScale = Vector3.one;
            helperButton.gameObject.SetActive(true);
        }
		grid.Reposition();
	}
	
    IEnumerator DelayDeactivate()
    { 
        // This runs before the first yield, so the confirmation move happens inside the
        // StartCoroutine call in Deactivate, before the early return there.
        if(isGoToConfirmation)
        {
            Debug.Log("S1b");
            MoveToConfirmation();
        }
        
        yield return new WaitForSeconds(0.5f); 
        isGoToConfirmation = false;
        gameObject.SetActive(false);
        SceneManager.Instance.EnableAllInput(); 
    }
    
    private void MonsterInfoHidden ()
    {
        // The handler removes itself, so it runs once for each ShowMonsterInfo subscription.
        // Reactivating this object also triggers OnEnable, which repositions the list.
        UIMonsterInfoHelper.Instance.MonsterInfoHidden -= MonsterInfoHidden;
        gameObject.SetActive(true);
        monsterInfoBackgroundGO.SetActive(false);
        MainController.Instance.ShowTopUiPart();
        MainController.Instance.ShowBottomUiPart();
    }
    
	public void HelperSelected(int helperIndex)
    {
		MapManager.Instance.FriendHelperSelected(helperIndex);
        isGoToConfirmation = true;
        Debug.Log("CONFIRMATION: " + isGoToConfirmation.ToString()); 
        
		Deactivate();
	}
    
    public void MoveToConfirmation ( )
    { 
        Debug.Log("S1c");
        MapManager.Instance.GoToQuestConfirmation();
    } 

    public void Deactivate()
    {
        Debug.Log("S1a");
        
        SceneManager.Instance.DisableAllInput();
        StartCoroutine(DelayDeactivate());

        backgroundGO.SetActive(false);

        Debug.Log("CONFIRMATION: " + isGoToConfirmation.ToString()); 
        if(isGoToConfirmation)
        {
            return;
        } 
        
        if(!MapManager.Instance.isEvent)
        {
            MapManager.Instance.GoToQuestSelection();
        }
        else
        {
            MapManager.Instance.ShowEventQuest();
        }
    }
    
    public void ShowMonsterInfo ( int monsterId, int monsterLevel )
    {
        UIMonsterInfoHelper.Instance.UpdateUiAndShowHelper(monsterId, monsterLevel);
        UIMonsterInfoHelper.Instance.MonsterInfoHidden += MonsterInfoHidden;
        MainController.Instance.HideTopUiPart();
        MainController.Instance.HideBottomUiPart();
        gameObject.SetActive(false);
        monsterInfoBackgroundGO.SetActive(true);
    }
}

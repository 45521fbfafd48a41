/*
 * Builds the quest list for the event chosen in MapManager each time this panel is enabled, and
 * destroys the list when the panel is disabled. OnEnable creates a completed-style or normal-style
 * button for each quest in DBManager's event data, lays out the grid and sets the localized title.
 * Buttons call back EventQuestSelected, which forwards the choice to MapManager and sets a flag.
 * Deactivate reads that flag to decide whether to reopen event selection, then hides the panel
 * after half a second with input blocked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class EventQuestSelect : MonoBehaviour
{	
	public List<EventQuestButton> buttons;
	public UIGrid grid;
	public UIScrollView scrollView;
	public EventQuestButton completedQuestTemplate;
	public EventQuestButton normalQuestTemplate;
	public UILabel titleLabel;
	/// <summary>
	/// Holds only the most recently created button; the full set is kept in buttons.
	/// </summary>
	EventQuestButton questButton;
	
	private bool isGoToHelper = false;
	
	private void OnEnable()
	{
		InitEventQuestButton();
		StartCoroutine(Reposition());
		// The flag is reset on every enable, so a choice made in an earlier visit does not affect
		// this one.
		isGoToHelper = false;
		
		JSONArray eventData = DBManager.Instance.GetEventData();
		string title = eventData[MapManager.Instance.eventId].Obj["name_" + Constants.Language].Str;
		titleLabel.text = title;
	}
	
	private void OnDisable()
	{
		for (int i = 0; i < buttons.Count; ++i)
		{
			// OnEnable rebuilds every button, so destroying them here keeps rows from doubling
			// when the panel is opened again.
			Destroy(buttons[i].gameObject);
		}
		
		buttons.Clear();
	}
	
	private IEnumerator Reposition()
	{
		grid.Reposition();
		// The scroll view is reset one frame after the grid is repositioned.
		yield return null;
		scrollView.ResetPosition();
	}
	
	private IEnumerator DelayDeactivate()
	{
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
		SceneManager.Instance.EnableAllInput();
	}
	
	public void Deactivate()
	{
		// Input stays disabled until DelayDeactivate turns it back on 0.5 seconds later.
		SceneManager.Instance.DisableAllInput();
		StartCoroutine(DelayDeactivate());

		// If we clicked from EventQuestHelper page, no need to show the selection page, merge with previous page
		if (!isGoToHelper)
		{
			MapManager.Instance.ShowEventSelection();
		}
	}
	
	//Data of quest status assumed to be saved.
	public void InitEventQuestButton()
	{
		JSONArray questList = DBManager.Instance.GetEventData()[MapManager.Instance.eventId].Obj["quests"].Array;
		
		for(int i = 0; i<questList.Length;i++)
		{
			// Completion is checked by the quest's "id" field, but each button receives the list
			// index i, so buttons are keyed by position in the list.
			if(DBManager.Instance.IsEventQuestCompleted(MapManager.Instance.eventId, (int)(questList[i].Obj["id"].Number)))
			{
				AddCompletedQuestButton(i, (int)(questList[i].Obj["cost"].Number), questList[i].Obj["name_" + Constants.Language].Str, questList[i].Obj["reward"].Obj);
			}
			else
			{
				AddNormalQuestButton(i, (int)(questList[i].Obj["cost"].Number), questList[i].Obj["name_" + Constants.Language].Str, questList[i].Obj["reward"].Obj);
			}
		}
	}
	
	public void AddCompletedQuestButton(int questIndex, int spNeeded, string title, JSONObject rewardData)
	{
		questButton = Instantiate (completedQuestTemplate) as EventQuestButton;
		buttons.Add(questButton);
		questButton.SetupUi(questIndex, title, spNeeded, rewardData);
		
		// The index is padded to two digits, so 5 becomes "05"; EventQuestButton.OnFinished parses
		// this back to get the quest id.
		questButton.gameObject.name = questIndex.ToString("D2");
		
		questButton.transform.parent = grid.transform;
		
		// Setting transform.parent keeps the world scale, so the local scale is reset to one after
		// the button moves under the grid.
		questButton.transform.localScale = Vector3.one;
		questButton.gameObject.SetActive(true);
	}
	
	public void AddNormalQuestButton(int questIndex, int spNeeded, string title, JSONObject rewardData) 
	{
		questButton = Instantiate (normalQuestTemplate) as EventQuestButton;
		buttons.Add(questButton);
		questButton.SetupUi(questIndex, title, spNeeded, rewardData);
		
		questButton.gameObject.name = questIndex.ToString("D2");
		questButton.transform.parent = grid.transform;
		
		questButton.transform.localScale = Vector3.one;
		questButton.gameObject.SetActive(true);
	}
	
	public void EventQuestSelected(int eventQuestId)
	{
		MapManager.Instance.EventQuestSelected(eventQuestId);
		// A later Deactivate sees this flag and does not reopen the event selection.
		isGoToHelper = true;
	}
}

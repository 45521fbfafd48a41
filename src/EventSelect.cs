/*
 * Builds a scrollable list of buttons for active events each time the panel is enabled, and
 * destroys them when it is disabled or the app is paused. InitButton makes one button for each
 * active event in the DB manager's event data. It names each button by its two-digit index in that
 * array, then finds buttons by that name to attach matching event bonus descriptions. The name is
 * also what a button later parses to report which event was picked. Deactivate blocks input, hides
 * the panel after half a second, then restores input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventSelect : MonoBehaviour 
{
	public EventSelectButton eventSelectButtonTemplate;
	
	public UIGrid grid;
	public UIScrollView scrollView;

    /// <summary>
    /// Holds the buttons created by InitButton; OnDisable destroys every one and empties the list,
    /// so a later InitButton starts from an empty list.
    /// </summary>
    public List<EventSelectButton> buttons;
	
	#region Unity Event
	private void OnEnable()
	{
		InitButton();
		DBManager.Instance.TestStamina();
	}

	private void OnDisable()
	{
        for (int i = 0; i < buttons.Count; ++i)
        {
            Destroy(buttons[i].gameObject);
        }
        buttons.Clear();
	} 

    /// <summary>
    /// Pausing tears the list down and resuming rebuilds it, so the remaining times shown on the
    /// buttons are computed again after the app returns.
    /// </summary>
    private void OnApplicationPause (bool isPaused)
    {
        if(!isPaused)
        {
            Debug.Log("Repopultating event list");
            InitButton();
        }
        else
        {
            Debug.Log("Clearing event list");
            OnDisable();
        }
    }
	#endregion
	
    IEnumerator DelayDeactivate()
    {
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false); 
        SceneManager.Instance.EnableAllInput(); 
    }

	public void Deactivate()
    { 
        SceneManager.Instance.DisableAllInput();
        StartCoroutine(DelayDeactivate());
    }

    IEnumerator Reposition()
    {
        grid.Reposition();
        yield return null;
        scrollView.ResetPosition();
    }
	
	public void InitButton() 
	{
        Boomlagoon.JSON.JSONArray jsonArrayResult = DBManager.Instance.GetEventData();

        for (int i = 0; i < jsonArrayResult.Length; ++i)
        {
            if (!DBManager.Instance.IsEventActivated(i))
            {
                continue;
            }

            buttons.Add(Instantiate(eventSelectButtonTemplate) as EventSelectButton);
            // Two-digit index, e.g. event 7 becomes "07"; the bonus loop below and
            // EventSelectButton.OnClicked both depend on this format.
            buttons[buttons.Count - 1].gameObject.name = i.ToString("D2");

            buttons[buttons.Count - 1].SetupButton(jsonArrayResult[i].Obj["name_" + Constants.Language].Str, jsonArrayResult[i].Obj["end_time"].Str);
            buttons[buttons.Count - 1].transform.parent = grid.transform;
            buttons[buttons.Count - 1].transform.localScale = Vector3.one;
            buttons[buttons.Count - 1].gameObject.SetActive(true);
        }

        Boomlagoon.JSON.JSONArray jsonArrayDescriptionBonus = DBManager.Instance.GetDescriptionBonusData();

        for (int i = 0; i < jsonArrayDescriptionBonus.Length; ++i)
        {
            if (!DBManager.Instance.IsDescriptionBonusCorrectType(i, "event") || !DBManager.Instance.IsDescriptionBonusActivated(i))
            {
                continue;
            }

            // area_id is the event's index in the full array, which the button names hold; a bonus
            // whose event is not shown is skipped.
            int eventId = (int)jsonArrayDescriptionBonus[i].Obj["area_id"].Number;
            EventSelectButton button = buttons.Find(b => b.name == eventId.ToString("D2"));

            if (button == null)
            {
                continue;
            }

            button.SetDescriptionBonus(jsonArrayDescriptionBonus[i].Obj["description"].Str);
        }

        StartCoroutine(Reposition());
	}
}

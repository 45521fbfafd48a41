/*
 * Shows one event's title and its remaining time, using the largest nonzero unit of the time
 * difference, optionally shows a bonus text, and on click passes the event index parsed from its
 * object name to the map manager.
 */
using UnityEngine;

public class EventSelectButton : MonoBehaviour 
{
	public EventSelect eventSelect;
	
	public UILabel 	titleLabel,
					timeLabel,
                    bonusLabel;
	
	public void SetupButton (string title, string timeText)
	{
		titleLabel.text = title;

        System.TimeSpan eventTime = DBManager.Instance.GetTimeDifferenceToNow(timeText);
		
		int count = 0;

        // Absolute values ignore the sign of the difference. Example: 1 day 5 hours gives "1" with
        // the singular day key; 0 days 0 hours 45 minutes gives "45" with the minutes key, which
        // is used for every minute count.
        if (Mathf.Abs(eventTime.Days) > 0)
        {
            count = Mathf.Abs(eventTime.Days);
            if (count > 1)
            {
                timeLabel.text = count.ToString() + Localization.Get("EVENT_TIME_LEFT_DAYS"); 
            }
            else
            {
                timeLabel.text = count.ToString() + Localization.Get("EVENT_TIME_LEFT_DAY"); 
            }
        }
		else if (Mathf.Abs(eventTime.Hours) > 0)
        {
            count = Mathf.Abs(eventTime.Hours);
            if (count > 1)
            {
                timeLabel.text = count.ToString() + Localization.Get("EVENT_TIME_LEFT_HOURS"); 
            }
            else
            {
                timeLabel.text = count.ToString() + Localization.Get("EVENT_TIME_LEFT_HOUR"); 
            }
        }
		else 
        {
            count = Mathf.Abs(eventTime.Minutes);
            timeLabel.text = count.ToString() + Localization.Get("EVENT_TIME_LEFT_MINUTES");
        }
	} 

    public void SetDescriptionBonus(string label)
    {
        bonusLabel.text = label;
        bonusLabel.gameObject.SetActive(true);
    }
	
	public void OnClicked ()
	{
		int eventId = int.Parse(this.gameObject.name);
        MapManager.Instance.EventSelected(eventId);
	} 
}

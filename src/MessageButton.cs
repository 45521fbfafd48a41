/*
 * One row in the message list. It stores the row's list index, shows the title and a coarse age of
 * the message, and can show a lock marker; pressing the row hands the index back to
 * MessageManager.
 */
using UnityEngine;

public class MessageButton : MonoBehaviour {
	public int id;
	
	public UILabel titleLabel;
	public UILabel timeDifferenceLabel;
	private System.TimeSpan timeDiff;
	
	public GameObject lockObject;
	
	public void SetupButton(int id, string title, string dateTime)
	{
		this.id = id;
		titleLabel.text = title;
		timeDiff = DBManager.Instance.GetTimeDifferenceToNow(dateTime);
		// Only the largest nonzero unit is shown. For example, 1 day 5 hours shows 1 day, 0 days 3
		// hours shows 3 hours, and 40 minutes gives the less-than-an-hour text.
		if(timeDiff.Days > 0)
		{
			timeDifferenceLabel.text = timeDiff.Days.ToString() + " " + Localization.Get("MESSAGE_DAYS");
		}
		else if(timeDiff.Hours > 0)
		{
			timeDifferenceLabel.text = timeDiff.Hours.ToString() + " " + Localization.Get("MESSAGE_HOURS");
		}
		else
		{
			timeDifferenceLabel.text = Localization.Get("MESSAGE_LESS_THAN_HOUR");
		}
	}
	
	public void SetupButton(int id, string title, string dateTime, bool isLock)
	{
		SetupButton(id,title,dateTime);
		lockObject.SetActive(isLock);
	}
	
	public void MessagePressed()
	{
		MessageManager.Instance.MessagePressed(id);
	}
}

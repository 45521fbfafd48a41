/*
 * Opens a link inside a message label when the label is clicked. The label defaults to the one on
 * the same object, and the link is found from UICamera's last hit point. Nothing opens when no
 * link is there.
 */
using UnityEngine;

public class MessageUrlCatcher : MonoBehaviour {
	
	[SerializeField]
	private UILabel messageLabel;
	
	private void Start()
	{
		if(messageLabel == null)
		{
			messageLabel = this.GetComponent<UILabel>();
		}
	}
	
	void OnClick()
	{		
		if (messageLabel == null) 
		{
			Debug.LogError("No UILabel in " + gameObject.name);
			return;
		}
		
		Debug.Log(messageLabel.text);
		string url = messageLabel.GetUrlAtPosition(UICamera.lastHit.point);
		Debug.Log("Clicked on: " + url);
		if(!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
	}
}

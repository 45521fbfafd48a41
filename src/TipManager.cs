/*
 * Singleton that fills a title and a message label from DBManager's tip data and slides the tip
 * window in. A confirm click runs the stored callback, if there is one, and then slides the window
 * out.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class TipManager : MonoBehaviour 
{
	public static TipManager Instance;
	public bool doNotDestroyOnLoad;
	public WindowTransitionHandler tipTransitionHandler;
	public UILabel tipTitleLabel;
	public UILabel tipMessageLabel;

	private UIEventListener.VoidDelegate callbackDelegateOnClick;

	private void Awake()
	{
		// The first instance wins; later copies destroy their own object and return before they
		// touch Instance.
		if(Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		Instance = this;
		
		if( doNotDestroyOnLoad)
		{
			DontDestroyOnLoad(gameObject);
		}
	}
	
	public void ShowTip()
	{
		JSONObject tip = DBManager.Instance.GetTipData();
		
		// The key is built from the language, so "en" reads "title_en" here and "message_en"
		// below.
		tipTitleLabel.text = tip["title_" + Constants.Language].Str;
		tipMessageLabel.text = tip["message_" + Constants.Language].Str;
		tipTransitionHandler.TransitionIn();
	}
	
	public void ShowTipWithHideConfirmation(UIEventListener.VoidDelegate onClickCallback)
	{
		SetCallback(onClickCallback);
		ShowTip();
	}
	
	private void SetCallback(UIEventListener.VoidDelegate onClickCallback)
	{
		// Nothing clears this, so the callback also runs on confirms that follow later plain
		// ShowTip calls.
		callbackDelegateOnClick = onClickCallback;
	}
	
	public void OnClickTipConfirm()
	{
		if(callbackDelegateOnClick != null)
		{
			callbackDelegateOnClick(gameObject);
		}
		tipTransitionHandler.TransitionOut();
	}
}

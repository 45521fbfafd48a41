/*
 * Runs the title screen: starts the main music, waits out the fade, shows tap-to-start, waits for
 * a touch, then sends an analytics event and loads GameUpdate.
 */
using UnityEngine;
using System.Collections;

public class TitleManager : MonoBehaviour 
{
    public bool isSkipTutorial;

    private void Awake()
    {
        
    }

	void Start () 
	{
		StartCoroutine(DoTitleSequence());
	}
	
	private IEnumerator DoTitleSequence()
	{
		SoundManager.Instance.Play(BGM.Main, true, true);
		
		// Waits one fade's length; a fadeSpeed of 2 gives 0.5 seconds.
		yield return new WaitForSeconds(1.0f / ScreenFader.Instance.fadeSpeed);
		
		TitleBackDropManager.Instance.ShowTapToStart();
		
		// Only touches end this wait; mouse clicks do not appear in Input.touches.
		while(Input.touches.Length == 0)
		{
			yield return null;
		}
		
		TitleBackDropManager.Instance.HideTapToStart();

        SoundManager.Instance.Play(SFX.UIButtonClickPositive);

		GA.API.Design.NewEvent(CustomDesignEvent.GenerateNavigationEvent(NavigationType.StartGame));
		SceneManager.Instance.LoadScene("GameUpdate");
        
	}
}

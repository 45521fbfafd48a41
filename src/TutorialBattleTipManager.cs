/*
 * Shows one tutorial tip window at a time and passes each dismissal on to the battle or turn
 * manager. SwitchWindows slides the current window out, waits for its delay, then slides the new
 * one in and records it as active. DismissWindow uses the active window to decide what comes next,
 * and it chains the shoot tip into the pierce tip.
 */
using UnityEngine;
using System.Collections;

public class TutorialBattleTipManager : MonoBehaviour 
{
	[SerializeField] private WindowTransitionHandler shootTip;
	[SerializeField] private WindowTransitionHandler pierceTip;
	[SerializeField] private WindowTransitionHandler reactiveSkillTip;
	[SerializeField] private WindowTransitionHandler pickupTip;
	[SerializeField] private WindowTransitionHandler bossTip;
	[SerializeField] private WindowTransitionHandler winTip;
	
	private WindowTransitionHandler _activeWindow;

	public void ShowShootTip()
	{
		StartCoroutine(SwitchWindows(shootTip));
	}
	
	public void ShowPierceTip()
	{
		StartCoroutine(SwitchWindows(pierceTip));
	}
	
	public void ShowReactiveSkillTip()
	{
		StartCoroutine(SwitchWindows(reactiveSkillTip));
	}
	
	public void ShowPickUpTip()
	{
		StartCoroutine(SwitchWindows(pickupTip));
		
		// The pickup tip also turns all input back on through SceneManager.
		SceneManager.Instance.EnableAllInput();
	}
	
	public void ShowBossTip()
	{
		StartCoroutine(SwitchWindows(bossTip));
	}

    public void ShowWinTip()
    {
        StartCoroutine(SwitchWindows(winTip));
    }

    public void DismissWindow()
    {
        // _activeWindow still points at the dismissed window afterwards, so the next SwitchWindows
        // transitions it out again before showing the new one.
        _activeWindow.TransitionOut();
        if (_activeWindow == shootTip)
        {
            StartCoroutine(SwitchWindows(pierceTip));
        }
        else if (_activeWindow == pierceTip)
        {
        	(BattleManager.Instance as TutorialBattleManager).BattleTipsDismissed();
        }
        else if (_activeWindow == winTip)
		{
			(BattleManager.Instance as TutorialBattleManager).WinTipDismissed();
        }
        else if (_activeWindow == reactiveSkillTip)
        {
            (TurnManager.Instance as TutorialTurnManager).ReactiveSkillTipDismissed();
        }
        else if (_activeWindow == pickupTip)
        {
            (BattleManager.Instance as TutorialBattleManager).PickUpTipsDismissed();
        }
        else if (_activeWindow == bossTip)
        {
            (BattleManager.Instance as TutorialBattleManager).BossTipsDismissed();
        }
    }

	private IEnumerator SwitchWindows(WindowTransitionHandler to)
	{
		if(_activeWindow)
		{
			_activeWindow.TransitionOut();
			yield return _activeWindow.GetDelay();
		}

        // Switching away from the reactive-skill tip also tells TutorialTurnManager it was
        // dismissed, just as clicking it away does.
        if (_activeWindow == reactiveSkillTip)
        {

            (TurnManager.Instance as TutorialTurnManager).ReactiveSkillTipDismissed();
        }

		_activeWindow = to;
		to.TransitionIn();
	}
}

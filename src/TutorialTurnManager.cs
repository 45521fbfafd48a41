using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial turns: after the first shot the turn waits on the reactive skill tip, and goes on
/// when the tip is dismissed.
/// </summary>
public class TutorialTurnManager : TurnManager 
{
	[SerializeField] private TutorialBattleTipManager tipManager;

	private bool hasShownReactiveSkillTip = false;
	private bool isWaitingForTip = false;

	protected override IEnumerator PlayerTurn()
	{
		yield return StartCoroutine(base.PlayerTurn());

		// A round already won goes straight on to the next tip instead.
		if (!hasShownReactiveSkillTip && enemyPawns.Count > 0)
		{
			hasShownReactiveSkillTip = true;
			isWaitingForTip = true;
			tipManager.ShowReactiveSkillTip();

			while (isWaitingForTip)
			{
				yield return null;
			}
		}
	}

	public void ReactiveSkillTipDismissed()
	{
		isWaitingForTip = false;
	}
}

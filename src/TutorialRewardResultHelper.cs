/*
 * Tutorial variant of the reward result view. Its collider stays off on enable, and the first
 * level-up animation leaves isAnimatingLevelUp set while the manager shows a tutorial dialog.
 * Tutorial03Complete, called when that dialog closes, clears the flag and re-enables the collider.
 * MoveOn waits 1.5 seconds, then asks the manager to leave the screen.
 */
using System.Collections;
using UnityEngine;

public class TutorialRewardResultHelper : RewardResultHelper
{
    private bool isTutorialLevelUpShown;

    protected override void OnEnable()
    {
        base.OnEnable();

        collider.enabled = false;
    }

    protected override IEnumerator StartLevelUpAnimation()
    {
        SoundManager.Instance.Play(SFX.PlayerLevelUp);

        isAnimatingLevelUp = true;
        levelUpGO.SetActive(true);

        yield return new WaitForSeconds(1.5f);

        levelUpGO.SetActive(false);

        // Tutorial-special: Only level-up screen ONCE
        if (isTutorialLevelUpShown)
        {
            isAnimatingLevelUp = false;
        }
        else
        {
            isTutorialLevelUpShown = true;
            ((TutorialRewardManager) RewardManager.Instance).ShowTutorialDialog03();
        }
    }

    public void Tutorial03Complete()
    {
        isAnimatingLevelUp = false;
        collider.enabled = true;
    }

    protected override IEnumerator MoveOn()
    {
        yield return new WaitForSeconds(1.5f);

        StopAllCoroutines();
        RewardManager.Instance.GoToMain();
    }
}

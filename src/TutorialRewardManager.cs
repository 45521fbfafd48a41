/*
 * Runs the tutorial version of the reward screen: after reward data is loaded and assigned, a
 * dialog is shown, and closing it starts the reward display. The result helper calls
 * ShowTutorialDialog03 after its first level-up, and closing that dialog hands control back to the
 * helper through Tutorial03Complete. GoToMain hides the result UI, fades out and loads the
 * TutorialContinue scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialRewardManager : RewardManager
{
    public TutorialDialogHelper dialogHelper;

    // Set once the scene change has begun, so later calls do nothing.
    private bool _tutorialCompleted;
    
    protected override void Start()
    {
        // Import reward data first
        GetRewardData();

        // Assign rewards
        AssignRewards();

        ShowTutorialDialog01();
    }

    public void ShowTutorialDialog01()
    {
        dialogHelper.ShowTutorialDialog(2, HideTutorialDialog02);
        dialogHelper.gameObject.SetActive(true);
    }

    public void HideTutorialDialog02()
    {
        dialogHelper.gameObject.SetActive(false);
        StartCoroutine(ShowReward());
    }

    public void ShowTutorialDialog03()
    {
        dialogHelper.ShowTutorialDialog(HideTutorialDialog03);
        dialogHelper.gameObject.SetActive(true);
    }

    public void HideTutorialDialog03()
    {
        dialogHelper.gameObject.SetActive(false);
        ((TutorialRewardResultHelper) resultHelper).Tutorial03Complete();
    }

    protected override IEnumerator QueueGoToMain()
    {
        Debug.Log("END REWARD");
        // guard the double invoke
        if (_tutorialCompleted) yield break;
        _tutorialCompleted = true;

        ScreenFader.Instance.FadeOut();
        // Waits 1 / fadeSpeed seconds before loading, e.g. a fadeSpeed of 2 gives a 0.5 second
        // wait.
        yield return new WaitForSeconds(1f / ScreenFader.Instance.fadeSpeed);
        SceneManager.Instance.LoadScene("TutorialContinue");
    }

    public override void GoToMain()
    {
        resultUI.gameObject.SetActive(false);
        StartCoroutine(QueueGoToMain());
    }
}

/*
 * Shows tutorial dialog lines in order from a list filled in the Inspector. ShowNextDialog takes
 * the line at currentIndex, and UpdateDialog sets the box style, face, character visibility and
 * text for the current language, then plays the speech animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialDialogueSystem : MonoBehaviour
{
	public List<DialogData> dialogList = new List<DialogData>();
	public UILabel speechLabel;
	public Animation speechAnimation;
	public DialogBoxController dialogBoxController;
	public FacialExpressionController facialExpressionController;

	private int currentIndex;
	
	public void UpdateDialog(DialogData data)
	{
		dialogBoxController.UpdateView(data.boxStyle);
		facialExpressionController.UpdateView(data.facialExpression);
		facialExpressionController.gameObject.SetActive(data.isCharacterVisible);

        // A language code not listed below logs a message and leaves the label empty.
        string content = string.Empty;
        if (Constants.Language == "en") 
        {
            content = data.content_en;
        }
        else if (Constants.Language == "zh_hant")
        {
            content = data.content_zh_t;
        }
        else if (Constants.Language == "zh_hans")
        {
            content = data.content_zh_s;
        }
        else
        { 
            Debug.Log("[TutorialDialogueSystem] No valid language set! (" + Constants.Language + ")");
        }

        speechLabel.text = content;
		
		speechAnimation.Play();
	}

    public void ShowNextDialog()
	{
		// Past the end of the list nothing is shown and currentIndex does not move, so each
		// further call only logs.
		if(currentIndex > dialogList.Count - 1)
		{
			Debug.Log("[TutorialDialogueSystem] No more dialogues to show! Consider adding more via the Inspector!");
			return;
		}

		UpdateDialog(dialogList[currentIndex]);
		currentIndex++;
	}
}

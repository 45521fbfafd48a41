/*
 * Counts clicks on the tutorial dialog: each ShowTutorialDialog call shows the next line, and
 * OnClick shows further lines until the count runs out, then calls the stored callback.
 */
using UnityEngine;

public class TutorialDialogHelper : MonoBehaviour
{
	[SerializeField] private TutorialDialogueSystem tutorialDialogueSystem;

	private int currentDialogIndex;
	
	private int totalDialogBeforeCallback;

	private VoidDelegate onDialogCompleted;

	private void UpdateDialog()
	{
		tutorialDialogueSystem.ShowNextDialog();
		currentDialogIndex++;
	}

	public void ShowTutorialDialog(VoidDelegate callback)
	{
		onDialogCompleted = callback; 

		UpdateDialog();
	}

	public void ShowTutorialDialog(int totalDialogBeforeCallback, VoidDelegate callback)
	{
		this.totalDialogBeforeCallback = totalDialogBeforeCallback;
		onDialogCompleted = callback;

		UpdateDialog();
	}

	public void Reset () 
	{
		currentDialogIndex = 0;
	}

	public void OnClick () 
	{
		// With a count of 2, the call shows line one, the first click shows line two, and the
		// second click runs the callback.
		totalDialogBeforeCallback--;

		if(totalDialogBeforeCallback > 0)
		{
			UpdateDialog();
		}
		else
		{
			onDialogCompleted();
		}

	}
}

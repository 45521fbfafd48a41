/*
 * Shows one dialog box style at a time: UpdateView hides both box objects, then turns on the one
 * for the given type, and any other value falls back to the normal box.
 */
using UnityEngine;

public class DialogBoxController : MonoBehaviour
{
	[SerializeField] GameObject normal;
	[SerializeField] GameObject exclamation;

	public void UpdateView(DialogBoxType type)
	{
		HideAll();
		
		switch (type) 
		{
		case DialogBoxType.Normal :
			normal.SetActive(true);
			break;
		case DialogBoxType.Exclamation :
			exclamation.SetActive(true);
			break;
		default :
			normal.SetActive(true);
			break;
		}
	}
	
	private void HideAll()
	{
		normal.SetActive(false);
		exclamation.SetActive(false);
	}
}

/*
 * Keeps one of six face objects active: UpdateView first hides all of them, then turns on the one
 * for the given expression, so the previous face never stays visible.
 */
using UnityEngine;

public class FacialExpressionController : MonoBehaviour
{
	[SerializeField] GameObject idle;
	[SerializeField] GameObject laugh;
	[SerializeField] GameObject relief;
	[SerializeField] GameObject serious;
	[SerializeField] GameObject smile;
	[SerializeField] GameObject stunned;

	public void UpdateView(FacialExpressionType type)
	{
		HideAll();
		
		switch (type) 
		{
		case FacialExpressionType.Idle :
			idle.SetActive(true);
			break;
		case FacialExpressionType.Laugh :
			laugh.SetActive(true);
			break;
		case FacialExpressionType.Relief :
			relief.SetActive(true);
			break;
		case FacialExpressionType.Serious :
			serious.SetActive(true);
			break;
		case FacialExpressionType.Smile :
			smile.SetActive(true);
			break;
		case FacialExpressionType.Stunned :
			stunned.SetActive(true);
			break;
		// Values without a case of their own show the idle face rather than leaving the character
		// with no face.
		default :
			idle.SetActive(true);
			break;
		}
	}
	
	private void HideAll()
	{
		idle.SetActive(false);
		laugh.SetActive(false);
		relief.SetActive(false);
		serious.SetActive(false);
		smile.SetActive(false);
		stunned.SetActive(false);
	}
}

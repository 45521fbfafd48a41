/*
 * Each frame, hides the stamina timer label when stamina is full; otherwise shows it with
 * StaminaRecTimer's formatted time.
 */
using UnityEngine;

public class SPTimerViewHandler : MonoBehaviour
{
	[SerializeField]
	private UILabel labelTimer;
	
	private void Update()
	{
		if (DBManager.Instance.IsStaminaFull())
		{
			labelTimer.gameObject.SetActive(false);
			return;
		}
		else
		{
			labelTimer.gameObject.SetActive(true);
		}
		
		labelTimer.text = StaminaRecTimer.Instance.GetFormattedTime();
	}
}

/*
 * Counts hits in a combo and shows them on a label. The first Add after InitCombo shows the
 * counter at normal rotation and scale. From comboSuperMin hits on, each Add tilts and enlarges it
 * in proportion. Hide shows the rating for ratingTextDuration, fades the counter out, then
 * deactivates it a second later.
 */
using UnityEngine;
using System.Collections;

public class ComboCounter : MonoBehaviour 
{
	public int currentComboCount;
	
	public GameObject comboGO;
	
	public UILabel comboText;
	
	private string hitText;
	
	[SerializeField]
	private ComboRatingHelper ratingHelper;
	
	public float ratingTextDuration = 2f;
	
	public int comboSuperMin = 30;
	public int comboSuperMax = 100;
	public float comboSuperTilt = 30f;
	public float comboSuperScale = 1.3f;
	
	public void InitCombo()
	{
		currentComboCount = 0;
	}	
	
	public void Add()
	{
		if(currentComboCount == 0)
		{
			InitComboUi();
			comboGO.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			comboGO.transform.localScale = new Vector3(1f, 1f, 1f);
		}

		if(comboGO.animation)
		{
			// This test uses the count before the increment below.
			if(currentComboCount >= comboSuperMin)
			{
				comboGO.animation.Play("anim_combocounter_quake");
			
				// Example: with min 30 and max 100, a count of 65 gives ratio 0.5, so a 15 degree
				// tilt and a scale of 1.15; the ratio is capped at 1.
				float comboRatio = (float) (currentComboCount - comboSuperMin) / (float) (comboSuperMax - comboSuperMin);
				if(comboRatio > 1f) comboRatio = 1f;
			
				Quaternion tilt = Quaternion.Euler(0f, 0f, comboRatio * comboSuperTilt);
				comboGO.transform.rotation = tilt;
			
				comboGO.transform.localScale = new Vector3(1f + (comboRatio * (comboSuperScale - 1f)), 
				                                           1f + (comboRatio * (comboSuperScale - 1f)), 1f);
			}
			else
			{
				comboGO.animation.Play("anim_combocounter_popOut");
			}
		}
		currentComboCount++;
		UpdateComboUi();
	}
	
	public void Hide()
	{
		// Started by name so InitComboUi can stop DelayedCounterHide by name when a new combo
		// begins before the hide finishes.
		StartCoroutine("DelayedRatingShowAndHide");
		StartCoroutine("DelayedCounterHide");
	}
	
	public int GetCurrentComboCount()
	{
		return currentComboCount;
	}
	
	void InitComboUi()
	{
		StopCoroutine("DelayedCounterHide");
		comboGO.SetActive(true);
		UpdateHitText();
		// Count is still 0 here; UpdateComboUi after the increment in Add shows "1 Hit".
		comboText.text = currentComboCount.ToString() + " " + hitText;
	}
	
	void UpdateComboUi()
	{
		UpdateHitText();
		comboText.text = currentComboCount.ToString() + " " + hitText;
	}
	
	void UpdateHitText()
	{
		// Only a count of exactly 1 uses the singular.
		if(currentComboCount == 1)
		{
			hitText = "Hit";
		}
		else
		{
			hitText = "Hits";
		}
	}
	
	void HideComboUI()
	{
		comboGO.SetActive(false);
	}
	
	IEnumerator DelayedRatingShowAndHide()
	{
		ratingHelper.UpdateAndShow(currentComboCount);
		yield return new WaitForSeconds(ratingTextDuration);
		ratingHelper.Hide();
	}
	
	IEnumerator DelayedCounterHide()
	{
		yield return new WaitForSeconds(ratingTextDuration);
		comboGO.animation.Play("anim_combocounter_fadeOut");
		yield return new WaitForSeconds(1f);
		HideComboUI();
	}
}

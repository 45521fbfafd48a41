/*
 * Shows a combo rating tier object for a hit count and hides all tiers again.
 */
using UnityEngine;

public class ComboRatingHelper : MonoBehaviour 
{	
	[SerializeField]
	GameObject GOTier1;
	
	[SerializeField]
	GameObject GOTier2;
	
	[SerializeField]
	GameObject GOTier3;
	
	[SerializeField]
	GameObject GOTier4;
	
	[SerializeField]
	GameObject GOTier5;
	
	[SerializeField]
	int ThresholdTier1;
	
	[SerializeField]
	int ThresholdTier2;
	
	[SerializeField]
	int ThresholdTier3;
	
	[SerializeField]
	int ThresholdTier4;
	
	[SerializeField]
	int ThresholdTier5;
	
	
	public void UpdateAndShow(int comboCount)
	{
		bool shouldShow = false;
		
		// Checked from the highest tier down, so with ascending thresholds only the highest tier
		// reached is activated; a count below ThresholdTier1 activates nothing and leaves this
		// object's state as it was.
		if(comboCount >= ThresholdTier5)
		{
			GOTier5.SetActive(true);
			shouldShow = true;
		}
		else if(comboCount >= ThresholdTier4)
		{
			GOTier4.SetActive(true);
			shouldShow = true;
		}
		else if(comboCount >= ThresholdTier3)
		{
			GOTier3.SetActive(true);
			shouldShow = true;
		}
		else if(comboCount >= ThresholdTier2)
		{
			GOTier2.SetActive(true);
			shouldShow = true;
		}
		else if(comboCount >= ThresholdTier1)
		{
			GOTier1.SetActive(true);
			shouldShow = true;
		}
		
		if(shouldShow) gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Clears all five tiers so the next UpdateAndShow starts from none active.
	/// </summary>
	public void Hide()
	{
		GOTier1.SetActive(false);
		GOTier2.SetActive(false);
		GOTier3.SetActive(false);
		GOTier4.SetActive(false);
		GOTier5.SetActive(false);
		gameObject.SetActive(false);
	}
}

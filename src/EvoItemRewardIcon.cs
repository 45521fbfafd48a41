/*
 * Displays a reward icon: a named item sprite with the question mark hidden, or no sprite for an
 * unknown item.
 */
using UnityEngine;

public class EvoItemRewardIcon: MonoBehaviour 
{
	public UISprite evoItemSprite;
	public GameObject questionMarkGO;
	
	public void SetupEvoItem (string evoItemSpriteName)
	{
		evoItemSprite.spriteName = evoItemSpriteName;
		questionMarkGO.SetActive(false);
	}
	
	public void SetupUnknown ()
	{
		evoItemSprite.gameObject.SetActive(false);
	}
}

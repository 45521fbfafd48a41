/*
 * Fills a reward chest's name label and, in one overload, its atlas sprite.
 */
using UnityEngine;

public class RewardChestHelper : MonoBehaviour
{
	public UISprite itemGet;
	public UILabel itemName;

	public void SetupUi(string itemName, string atlasSpriteName)
	{
		itemGet.spriteName = atlasSpriteName;
		this.itemName.text = itemName;
	}

	public void SetupUi(string itemName)
	{
		this.itemName.text = itemName;
	}
}

/*
 * Shows an evolution material's name and icon sprite, looked up by id, along with its quantity
 * written as x N, for example x 3.
 */
using UnityEngine;

public class RewardItemViewHelper : MonoBehaviour
{
	[SerializeField]
	private UISprite iconSprite;
	[SerializeField]
	private UILabel itemName;
	[SerializeField]
	private UILabel itemQuantity;

	public void UpdateUI(int materialId, int quantity)
	{
		itemQuantity.text = string.Format("x {0}", quantity);
		itemName.text = DBManager.Instance.GetEvolutionItemData(materialId).name;
		iconSprite.spriteName = DBManager.Instance.GetEvolutionItemData(materialId).atlasSpriteName;
	}
}

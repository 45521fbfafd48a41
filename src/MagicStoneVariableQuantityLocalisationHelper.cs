/*
 * Once at Start, fills the attached label with the localized text for KEY, formatted with the
 * serialized quantity.
 */
using UnityEngine;

public class MagicStoneVariableQuantityLocalisationHelper : MonoBehaviour {

	[SerializeField]
	private int quantity;

	[SerializeField]
	private string KEY = "SHOP_MAGIC_STONE_QUANTITY";

	void Start () {
		GetComponent<UILabel>().text = string.Format(Localization.Get(KEY), quantity);
	}
}

/*
 * Display for one purchasable pack. PriceTagManager sets its price text, and a click forwards the
 * serialized PurchaseType to MagicStoneShopManager to start the purchase.
 */
using UnityEngine;

public class PurchaseOptionHolder : MonoBehaviour {

	[SerializeField]
	private UILabel labelTitle;

	[SerializeField]
	private UILabel labelPrice;

	[SerializeField]
	private PurchaseType purchaseType;

	public void UpdateFields(string title, string price){
		labelTitle.text = title;
		labelPrice.text = price;
	}

    public void UpdatePrice(string price)
    {
        labelPrice.text = price;
    }

	public PurchaseType type{
		get { return purchaseType;}
	}

	public void OnClickPurchaseItem(){
		MagicStoneShopManager.Instance.OnClickPurchase(purchaseType);
	}
}

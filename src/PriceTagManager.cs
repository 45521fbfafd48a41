/*
 * Writes store prices onto the serialized purchase options at Start, matching each option's
 * PurchaseType to its SKU ID and that ID to the product list IAPHandler got from the inventory
 * query. Nothing changes if IAP hasn't been initialized or the query hasn't produced a list yet.
 * Options whose SKU isn't listed keep their current label.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PriceTagManager : MonoBehaviour {

	[SerializeField]
	private List<PurchaseOptionHolder> purchaseOptions;

	public static PriceTagManager Instance { get; private set; }

	void Awake(){
		Instance = this;
	}

	void Start () {
	    if (!IAPHandler.hasInit)
        {
            Debug.Log("[PriceTagManager] IAP engine has not been initialized! Prices are not updated!");
            return;
        }

        UpdatePrices();
	}

    private void UpdatePrices()
    {
        var productList = IAPHandler.Instance.GetProductList();
        if (productList == null) return;

        string productId = string.Empty;
        foreach (PurchaseOptionHolder option in purchaseOptions)
        {
            productId = SKUData.getProductID(option.type);
            var target = productList.FirstOrDefault(p => p.productId == productId);
            if (target != null)
            {
                option.UpdatePrice(target.price);
            }
        }
    }

}

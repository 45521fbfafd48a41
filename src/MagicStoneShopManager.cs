/*
 * Shop entry point for buying a magic stone pack: it initializes IAPHandler if no instance exists
 * yet and forwards the chosen PurchaseType to it.
 */
using UnityEngine;

public class MagicStoneShopManager : MonoBehaviour {

	public static MagicStoneShopManager Instance;

	void Awake(){
		Instance = this;
	}

	public void OnClickPurchase(PurchaseType type){
		if (IAPHandler.Instance == null)
		{
			IAPHandler.Initialize();
		}
		IAPHandler.Instance.PurchaseProduct(type);
	}
}

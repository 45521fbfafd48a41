using UnityEngine;

/// <summary>
/// The message on the purchase result panel.
/// </summary>
public class PurchaseStatusHandler : MonoBehaviour {

	[SerializeField]
	private UILabel messageLabel;

	public void SetSucceededMessage() {
		messageLabel.text = Localization.Get("PURCHASE_SUCCEEDED");
	}

	public void SetFailedMessage() {
		messageLabel.text = Localization.Get("PURCHASE_FAILED");
	}
}

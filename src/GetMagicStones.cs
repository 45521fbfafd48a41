using UnityEngine;

/// <summary>
/// Shows the player's magic stone count; refreshed after a purchase.
/// </summary>
public class GetMagicStones : MonoBehaviour {
	public static GetMagicStones Instance;

	[SerializeField]
	private UILabel magicStoneLabel;

	void Awake() {
		Instance = this;
	}

	void Start() {
		UpdateMagicStoneText();
	}

	public void UpdateMagicStoneText() {
		magicStoneLabel.text = DBManager.Instance.GetMagicStoneAmount().ToString();
	}
}

using UnityEngine;

/// <summary>
/// The party's shared HP: every ally's HP added up at the start of the battle. Damage to any ally
/// comes off this pool; the battle is lost when it reaches 0.
/// </summary>
public class PlayerHealth : MonoBehaviour {

	public static PlayerHealth Instance;

	public int playerHealth;
	public int maxPlayerHealth;

	[SerializeField]
	private UILabel healthLabel;
	[SerializeField]
	private UISprite healthSprite;

	void Awake() {
		Instance = this;
	}

	public void SetupPlayerHealth(int maxHealth) {
		maxPlayerHealth = maxHealth;
		playerHealth = maxHealth;

		UpdateUi();
	}

	public int GetPlayerMaxHealth() {
		return maxPlayerHealth;
	}

	/// <summary>
	/// HP stops at 0; the surplus damage is lost.
	/// </summary>
	public void ReducePlayerHealth(int amount) {
		playerHealth = Mathf.Max(0, playerHealth - amount);

		UpdateUi();
	}

	/// <summary>
	/// HP never goes past the maximum.
	/// </summary>
	public void RestorePlayerHealth(int amount) {
		playerHealth = Mathf.Min(maxPlayerHealth, playerHealth + amount);

		UpdateUi();
	}

	public bool IsDead() {
		return playerHealth <= 0;
	}

	void UpdateUi() {
		healthLabel.text = playerHealth + " / " + maxPlayerHealth;

		if (maxPlayerHealth > 0) {
			healthSprite.fillAmount = (float)playerHealth / (float)maxPlayerHealth;
		}
	}
}

using UnityEngine;

/// <summary>
/// One floating damage number, pooled by BattleHUDDamageManager. Id is the damaged pawn's key and t
/// the seconds shown, which the manager advances and compares with its timeout. Further damage to
/// the same Id while the number shows is added to it and shows it again for the full time.
/// </summary>
public class BattleDamageHelper : MonoBehaviour {

	public int Id;
	public float t;

	[SerializeField]
	private UILabel damageLabel;

	private int totalDamage = 0;

	public void DoDamage(int damage) {
		// An inactive number is a free pool entry, so it starts a new total.
		if (!gameObject.activeSelf) {
			totalDamage = 0;
		}

		totalDamage += damage;
		damageLabel.text = totalDamage.ToString();
		t = 0;
		gameObject.SetActive(true);
	}
}

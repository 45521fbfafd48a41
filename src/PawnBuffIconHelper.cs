using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Buff icons over a player pawn. A buff comes from the pawn's own skill (internal) or from
/// another pawn's skill (external); its icon shows while either one is active, so expiring one
/// keeps the icon if the other still holds.
/// </summary>
public class PawnBuffIconHelper : MonoBehaviour {

	[SerializeField]
	private GameObject iconAttackUp;

	[SerializeField]
	private GameObject iconDefenseUp;

	[SerializeField]
	private GameObject iconSpeedUp;

	private List<BattleBuffType> internalBuffs = new List<BattleBuffType>();
	private List<BattleBuffType> externalBuffs = new List<BattleBuffType>();

	public void AddInternal(BattleBuffType type) {
		if (!internalBuffs.Contains(type)) {
			internalBuffs.Add(type);
		}
		UpdateIcon(type);
	}

	public void ExpireInternal(BattleBuffType type) {
		internalBuffs.Remove(type);
		UpdateIcon(type);
	}

	public void AddExternal(BattleBuffType type) {
		if (!externalBuffs.Contains(type)) {
			externalBuffs.Add(type);
		}
		UpdateIcon(type);
	}

	public void ExpireExternal(BattleBuffType type) {
		externalBuffs.Remove(type);
		UpdateIcon(type);
	}

	private void UpdateIcon(BattleBuffType type) {
		GetIcon(type).SetActive(internalBuffs.Contains(type) || externalBuffs.Contains(type));
	}

	private GameObject GetIcon(BattleBuffType type) {
		switch (type) {
			case BattleBuffType.AttackUp:
				return iconAttackUp;
			case BattleBuffType.DefenseUp:
				return iconDefenseUp;
			default:
				return iconSpeedUp;
		}
	}
}

/*
 * Shows a dropped item sprite chosen by reward type, waits autoClaimDelay, tweens the item toward
 * the bottom right of the screen over half a second, then hides it and adds one of that reward to
 * the battle.
 */
using UnityEngine;
using System.Collections;

public class MonsterDropItem : MonoBehaviour {
	[SerializeField]
	private SpriteRenderer spriteItem;
	[SerializeField]
	private float autoClaimDelay = 1.0f;

	public void UpdateAndShow(RewardType rewardType, int id) {
		if (rewardType == RewardType.Monster) {
			// Monster rewards show the sprite for the monster's rarity rather than for the monster
			// itself.
			spriteItem.sprite = Resources.Load<Sprite>("Items/" + DBManager.Instance.GetRarityItemSpriteName((int)DBManager.Instance.GetMonsterData(id)["rarity"].Number) + Constants.ImageQualitySuffix);
		}
		else if (rewardType == RewardType.Evolution) {
			EvolutionItemData itemData = DBManager.Instance.GetEvolutionItemData(id);
			spriteItem.sprite = Resources.Load<Sprite>("Items/" + itemData.atlasSpriteName + Constants.ImageQualitySuffix);
		}

		ScaleCompensationForAlias(spriteItem.transform);

		gameObject.SetActive(true);
		StartCoroutine(DelayedAutoClaim(rewardType, id));
	}

	private void ScaleCompensationForAlias(Transform transform) {
		// Reads the digit at index 1 of the quality suffix: a '1' gives scale 4 and a '2' gives
		// scale 2, so lower quality sprites are enlarged to the same on-screen size.
		int aliasMultiplier = 4 / int.Parse(Constants.ImageQualitySuffix[1].ToString());

		transform.localScale = new Vector3(aliasMultiplier, aliasMultiplier, 1.0f);
	}

	private IEnumerator DelayedAutoClaim(RewardType rewardType, int id) {
		yield return new WaitForSeconds(autoClaimDelay);

		Vector3 bottomRightPos = Camera.main.ViewportToWorldPoint(new Vector3(0.9f, 0.0f, Camera.main.nearClipPlane));
		TweenPosition.Begin(gameObject, 0.5f, bottomRightPos);

		yield return new WaitForSeconds(0.5f);

		gameObject.SetActive(false);

		BattleManager.Instance.AddReward(rewardType, 1, id);
	}
}

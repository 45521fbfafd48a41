/*
 * Chest reward that, when claimed, plays a sound, shows a sprite for the monster rarity or
 * evolution item, reports the reward to BattleManager, then plays its animation and hides itself
 * after timeout seconds.
 */
using UnityEngine;
using System.Collections;

public class ChestRewardDrop : RewardDrop
{
    [SerializeField]
    Animation animation;

    [SerializeField]
    SpriteRenderer spriteItem;

    [SerializeField]
    float timeout = 2f;
    float elapsed = 0f;

    protected override void Claim()
    {
        // The isClaimed guard makes a second Claim do nothing, so the reward is added only once.
        if (isClaimed) return;

        isClaimed = true;

        if (rewardType == RewardType.Gold)
        {
            SoundManager.Instance.Play(SFX.CoinPickup);
        }
        else if (rewardType == RewardType.Monster)
        {
            SoundManager.Instance.PlayWithDelay(SFX.OpenChest, .36f);

            var rarity = DBManager.Instance.GetMonsterData(this.id)["rarity"].Number;
            var spriteName = DBManager.Instance.GetRarityItemSpriteName((int) rarity) + Constants.ImageQualitySuffix;

            Sprite sprite = Resources.Load<Sprite>("Items/" + spriteName);

            spriteItem.sprite = sprite;
        }
        else if (rewardType == RewardType.Evolution)
        {
            SoundManager.Instance.PlayWithDelay(SFX.OpenChest, .36f);

            var item = DBManager.Instance.GetEvolutionItemData(this.id);
            Sprite sprite = Resources.Load<Sprite>("Items/" + item.atlasSpriteName + Constants.ImageQualitySuffix);
            spriteItem.sprite = sprite;
        }

        ScaleCompensationForAlias(spriteItem.transform);

        // Stops the drop's motion before the claim animation plays.
        rigidbody2D.velocity = Vector2.zero;
        BattleManager.Instance.AddReward(rewardType, amount, id);

        StartCoroutine(PlayAnimAndHide());
    }

    void ScaleCompensationForAlias(Transform transform)
    {
        // Uses the second character of ImageQualitySuffix as a digit with integer division; for
        // example '2' gives scale 2, while '3' gives 1.
        var scale = 4 / int.Parse(Constants.ImageQualitySuffix[1].ToString()); // string to int
        transform.localScale = new Vector3(scale, scale, 1);
    }

    IEnumerator PlayAnimAndHide()
    {
        animation.Play();
        elapsed = 0f;
        // Counts scaled frame time, so a slowed or paused timescale delays the hide.
        while(elapsed < timeout)
        {
            elapsed += Time.deltaTime;
            yield return null;   
        }

        gameObject.SetActive(false);
    }
}

/*
 * Decides and spawns end-of-battle rewards. AssignRewards reads coin counts from the quest or
 * event reward JSON and rolls treasure drops. SetData copies the same fields from a saved state.
 * DropRewards takes pooled objects for every coin, red coin, magic stone and treasure and drops
 * each with a spread.
 */
using Boomlagoon.JSON;
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class TreasureDrop
{
    public int id;
    public RewardType rewardType = RewardType.Evolution;

    public TreasureDrop(RewardType rewardType, int id)
    {
        this.rewardType = rewardType;
        this.id = id;
    }
}

public class EndOfBattleRewards : MonoBehaviour
{
    public int totalCoinDrop = 0;
    public int totalRedCoinDrop = 0;
    public int totalMagicStoneDrop = 0;
    public List<TreasureDrop> treasureList = new List<TreasureDrop>();

    static Dictionary<string, int> nv;

    /// <summary>
    /// Matching ignores case; an unknown string logs an error and falls back to Evolution.
    /// </summary>
    RewardType GetRewardType(string rewardTypeString)
    {
        rewardTypeString = rewardTypeString.ToLower();

        switch (rewardTypeString)
        {
            case "monster":
                return RewardType.Monster;
            case "evolution":
                return RewardType.Evolution;
            case "gold":
            case "coin":
                return RewardType.Gold;
        }

        Debug.LogError("Unknown reward type!");
        return RewardType.Evolution;
    }

    void InstantiateRequireDrops()
    {
        ItemPoolManager.Instance.CreateMultipleItemIntoPool("Coin", totalCoinDrop - 1);
        ItemPoolManager.Instance.CreateMultipleItemIntoPool("RedCoin", totalRedCoinDrop - 1);
        ItemPoolManager.Instance.CreateMultipleItemIntoPool("MagicStone", totalMagicStoneDrop - 1);
    }

    void DropAll()
    {
        // Coin i gets 18 * i, so the third coin gets 36; red coins use a random 18 to 45
        // multiplied by i.
        for (int i = 0; i < totalCoinDrop; i++)
            ItemPoolManager.Instance.UseRewardObject("Coin").Dropped(18 * i);

        for (int i = 0; i < totalRedCoinDrop; i++)
            ItemPoolManager.Instance.UseRewardObject("RedCoin").Dropped(UnityEngine.Random.Range(18f, 45f) * i);

        for (int i = 0; i < totalMagicStoneDrop; i++)
            ItemPoolManager.Instance.UseRewardObject("MagicStone").Dropped((18 * i));

		if(treasureList.Count > 0)
        for (int i = 0; i < treasureList.Count; i++)
        {
            RewardDrop drop = ItemPoolManager.Instance.UseRewardObject("BattleTreasureChest");
            drop.rewardType = treasureList[i].rewardType;
            drop.amount = 1;
            drop.id = treasureList[i].id;

            // The first argument is a random 18 to 45 with a random sign, and the offset's x and y
            // are each a random 1 to 2 with a random sign.
            drop.Dropped((( UnityEngine.Random.Range(0f, 1f) > 0.5f) ? -1 : 1) * UnityEngine.Random.Range(18f, 45f),
                        new Vector3 ( (( UnityEngine.Random.Range(0f, 1f) > 0.5f) ? -1 : 1) * UnityEngine.Random.Range(1f, 2f),
                                      ( (UnityEngine.Random.Range(0f, 1f) > 0.5f) ? -1 : 1) * UnityEngine.Random.Range(1f, 2f),
                                        0f
                        )
            );
        }
    }

    public void AssignRewards(bool isEvent, int areaId, int questId)
    {
        JSONObject jsonObj;
        if(isEvent)
        {
            jsonObj = DBManager.Instance.GetEventData(areaId, questId)["reward"].Obj;
        }
        else
        {
            jsonObj = DBManager.Instance.GetQuestData(areaId, questId)["reward"].Obj;
        }

        totalCoinDrop = (int)jsonObj["coins"].Number;
        totalRedCoinDrop = (int)jsonObj["red_coins"].Number;
        
        // The integer Range excludes 4, giving 0 to 3, and the loop runs amountOfRewards + 1
        // times, so 1 to 4 rolls; any roll may add nothing.
        int amountOfRewards = UnityEngine.Random.Range(0, 4);
        for (int i = 0; i <= amountOfRewards; i++)
        {
            // Appends to treasureList without clearing it, so calling this again adds to earlier
            // rolls.
            TreasureDrop drop = GetRandomTreasureDrop(jsonObj);

            if (drop != null)
            {
                treasureList.Add(drop);
            }
        }
    }

    TreasureDrop GetRandomTreasureDrop(JSONObject rewards)
    {
        // Walks the cumulative drop rates. With rates 0.2 and 0.3, a roll of 0.35 picks the second
        // item, and a roll of 0.6 passes both and returns null.
        float rand = UnityEngine.Random.Range(0f, 1f);
        float totalCumulative = 0f;

        for (int i = 0; i < rewards["items"].Array.Length; i++)
        {
            totalCumulative += (float)rewards["items"].Array[i].Obj["drop_rate"].Number;

            if (rand <= totalCumulative)
            {
                return new TreasureDrop(GetRewardType(rewards["items"].Array[i].Obj["reward_type"].Str),
                                         (int)rewards["items"].Array[i].Obj["reward_type_id"].Number);
            }
        }

        return null;
    }

    public void DropRewards()
    {
        DropAll();
    }

	public void SetData(EndOfBattleRewardState state)
	{
		totalCoinDrop = state.totalCoinDrop;
		totalRedCoinDrop = state.totalRedCoinDrop;
		totalMagicStoneDrop = state.totalMagicStoneDrop;

		// Builds a new list, so later additions to treasureList leave the state's list unchanged.
		treasureList = new List<TreasureDrop>(state.treasureList);
	}
}

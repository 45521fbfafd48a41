/*
 * Builds the after-battle reward list for the current quest or event from its reward JSON.
 * GenerateAllRewards clears three parallel lists, loads the reward node and fills five slots in
 * order: clear, turn, combo, party monster luck and ally luck. Each slot appends one entry to
 * every list, either a rolled drop or a None/0/0 placeholder, so one index describes one reward in
 * all three lists. Rolled drops are also added to BattlePersistentData as egg ids, evolution item
 * totals or gold.
 */
using UnityEngine;
using Boomlagoon.JSON;
public enum RewardType
{
    None,
    Monster,
    Evolution,
    Gold,
    MagicStone,
    FriendPoint
}

[System.Serializable]
public class QuestRewards 
{
    /// <summary>
    /// Parallel lists; index n in each list describes reward slot n.
    /// </summary>
    public System.Collections.Generic.List<RewardType> rewardTypes = new System.Collections.Generic.List<RewardType>(); // RewardType is an enum
    public System.Collections.Generic.List<int> rewardIds = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> rewardAmount = new System.Collections.Generic.List<int>();
    private JSONObject questRewards;
    /// <summary>
    /// Roll state shared by the pool walks; rng and currentOdds are reset before each walk.
    /// </summary>
    private float rng;
    private float currentOdds;
    private int i;

    public void GenerateAllRewards()
    {
        // Clearing first keeps the five slots at indexes 0 to 4 when this runs again.
        Clear();

        // Get the reward generation patterns from DB.
        if (BattlePersistentData.Instance.isEvent)
        {
            // Event quests and normal quests read their reward node from different tables, keyed
            // by the same area and quest ids.
            questRewards = new JSONObject(DBManager.Instance.GetEventData(BattlePersistentData.Instance.areaId, BattlePersistentData.Instance.questId)["reward"].Obj);
        }
        else
        {
            questRewards = new JSONObject(DBManager.Instance.GetQuestData(BattlePersistentData.Instance.areaId, BattlePersistentData.Instance.questId)["reward"].Obj);
        }

        this.AssignRewardsAchieved();
    }

	public void Clear()
	{
		rewardTypes.Clear();
		rewardIds.Clear();
		rewardAmount.Clear();
	}

    void AssignRewardsAchieved()
    {
        this.GetClearReward();
        this.GetTurnReward();
        this.GetComboReward();
        this.GetLuckReward();
    }

    void GetClearReward()
    {
        this.GenerateRewards();
    }

    void GetTurnReward()
    {
        // The turn slot pays when turns taken are at most max_turn_to_defeat; a limit of 10 pays
        // at 10 turns but not at 11.
        if(BattlePersistentData.Instance.totalTurnTaken <= (int)questRewards["max_turn_to_defeat"].Number)
        {
            this.GenerateRewards();
        }
        else
        {
            this.rewardTypes.Add(RewardType.None);
            this.rewardIds.Add(0);
            this.rewardAmount.Add(0);
        }
    }

    void GetComboReward()
    {
        // The combo slot pays when the battle's combo count reaches combo_count or more.
        if (BattlePersistentData.Instance.comboCount >= (int)questRewards["combo_count"].Number)
        {
            this.GenerateRewards();
        }
        else
        {
            this.rewardTypes.Add(RewardType.None);
            this.rewardIds.Add(0);
            this.rewardAmount.Add(0);
        }
    }

    void GenerateRewards()
    {
        System.Collections.Generic.List<string> rewards = new System.Collections.Generic.List<string>();
        // Only pools that exist and are non-empty become candidates, so each walk below has at
        // least one entry.
        if (questRewards["after_battle_reward_pool"].Obj.ContainsKey("monsters") && questRewards["after_battle_reward_pool"].Obj["monsters"].Array.Length != 0)
            rewards.Add("monsters");
        if (questRewards["after_battle_reward_pool"].Obj.ContainsKey("evolutions") && questRewards["after_battle_reward_pool"].Obj["evolutions"].Array.Length != 0)
            rewards.Add("evolutions");
        if (questRewards["after_battle_reward_pool"].Obj.ContainsKey("coins") && questRewards["after_battle_reward_pool"].Obj["coins"].Array.Length != 0)
            rewards.Add("coins");

        if (rewards.Count == 0)
        {
            rewardTypes.Add(RewardType.None);
            rewardIds.Add(0);
            rewardAmount.Add(0);
            return;
        }
        // Picks one candidate pool with equal chance; with monsters and coins present, each wins
        // half the time, whatever odds are inside them.
        string rewardType = rewards[UnityEngine.Random.Range(0, rewards.Count)];

        if (!rewards.Contains("monsters")) rng = 1f;
        else if (!rewards.Contains("evolutions")) rng = 0f;
        else rng = UnityEngine.Random.Range(0f, 1f);
        if (rewardType == "monsters")
        {
            rewardTypes.Add(RewardType.Monster);
            // A fresh roll in the range 0 to 1 walks the pool's cumulative odds.
            rng = UnityEngine.Random.Range(0f, 1f);
            currentOdds = 0;
            // loop through monster pool list
            for (i = 0; i < questRewards["after_battle_reward_pool"].Obj["monsters"].Array.Length; i++)
            {
                // The last entry is taken without checking its odds, so it gets whatever chance
                // the others leave. With odds 0.2 and 0.3 on the first two of three entries, rolls
                // up to 0.2 pick the first, up to 0.5 the second, and the rest the third.
                if (i == questRewards["after_battle_reward_pool"].Obj["monsters"].Array.Length - 1)
                {
                    this.rewardIds.Add((int)questRewards["after_battle_reward_pool"].Obj["monsters"].Array[i].Obj["monster_id"].Number);
                    break;
                }
                else
                {// increment odds
                    currentOdds += (float)questRewards["after_battle_reward_pool"].Obj["monsters"].Array[i].Obj["odds"].Number;
                    if (rng <= currentOdds)
                    {// selected monster reached
                        this.rewardIds.Add((int)questRewards["after_battle_reward_pool"].Obj["monsters"].Array[i].Obj["monster_id"].Number);
                        break;
                    }
                }
            }
            // A monster drop always counts as one.
            this.rewardAmount.Add(1);
			BattlePersistentData.Instance.eggDroppedIds.Add(rewardIds[rewardIds.Count-1]);
		}
        else if (rewardType == "evolutions")
        {
            rewardTypes.Add(RewardType.Evolution);
            rng = UnityEngine.Random.Range(0f, 1f);
            currentOdds = 0;
            // loop through evolution pool list
            for (i = 0; i < questRewards["after_battle_reward_pool"].Obj["evolutions"].Array.Length; i++)
            {
                if (i == questRewards["after_battle_reward_pool"].Obj["evolutions"].Array.Length - 1)
                {
                    this.rewardIds.Add((int)questRewards["after_battle_reward_pool"].Obj["evolutions"].Array[i].Obj["evolution_item_id"].Number);
                    this.rewardAmount.Add((int)questRewards["after_battle_reward_pool"].Obj["evolutions"].Array[i].Obj["amount"].Number);
                    break;
                }
                else
                {// increment odds
                    currentOdds += (float)questRewards["after_battle_reward_pool"].Obj["evolutions"].Array[i].Obj["odds"].Number;
                    if (rng <= currentOdds)
                    {// selected evolution reached
                        this.rewardIds.Add((int)questRewards["after_battle_reward_pool"].Obj["evolutions"].Array[i].Obj["evolution_item_id"].Number);
                        this.rewardAmount.Add((int)questRewards["after_battle_reward_pool"].Obj["evolutions"].Array[i].Obj["amount"].Number);
                        break;
                    }
                }
            }
            // The rolled amount is added to the item id's total.
            int rewardListIndex = BattlePersistentData.Instance.evoDroppedIds.IndexOf(rewardIds[rewardIds.Count - 1]);
            // The first drop of an item adds a new id and amount pair, which keeps evoDroppedIds
            // and evoDroppedAmount index-aligned.
            if (rewardListIndex == -1)
            {
                BattlePersistentData.Instance.evoDroppedIds.Add(rewardIds[rewardIds.Count - 1]);
                BattlePersistentData.Instance.evoDroppedAmount.Add(rewardAmount[rewardAmount.Count - 1]);
            }
            else
            {
                BattlePersistentData.Instance.evoDroppedAmount[rewardListIndex] += rewardAmount[rewardAmount.Count - 1];
            }
        }
        else if (rewardType == "coins")
        {
            rewardTypes.Add(RewardType.Gold);
            // Gold has no item id; the 0 keeps the id list aligned with the other two.
            rewardIds.Add(0);
            rng = UnityEngine.Random.Range(0f, 1f);
            currentOdds = 0;
            // loop through gold pool list
            for (i = 0; i < questRewards["after_battle_reward_pool"].Obj["coins"].Array.Length; i++)
            {
                if (i == questRewards["after_battle_reward_pool"].Obj["coins"].Array.Length - 1)
                {
                    this.rewardAmount.Add((int)questRewards["after_battle_reward_pool"].Obj["coins"].Array[i].Obj["amount"].Number);
                    break;
                }
                else
                {// increment odds
                    currentOdds += (float)questRewards["after_battle_reward_pool"].Obj["coins"].Array[i].Obj["odds"].Number;
                    if (rng <= currentOdds)
                    {// selected gold amount reached
                        this.rewardAmount.Add((int)questRewards["after_battle_reward_pool"].Obj["coins"].Array[i].Obj["amount"].Number);
                        break;
                    }
                }
            }
            BattlePersistentData.Instance.totalGold += this.rewardAmount[this.rewardAmount.Count - 1];
        }
        else
        {
            rewardTypes.Add(RewardType.None);
            rewardIds.Add(0);
            rewardAmount.Add(0);
        }
    }



	void GetLuckReward()
	{
		// get ally luck based on party monster and ally luck
		JSONObject partyData = DBManager.Instance.GetPlayerData()["parties"].Array[BattlePersistentData.Instance.partyId].Obj;
		int boxId = (int)partyData["monster_box_id"].Array[0].Number;
		GeneralMonsterData boxGeneralMonsterData = DBManager.Instance.GetBoxGeneralMonsterData(boxId);
		JSONObject partyAllyData = DBManager.Instance.GetAllyBoxData(boxId);
        GeneralMonsterData allyGeneralMonsterData = DBManager.Instance.GetDictionaryGeneralMonsterData(FriendHelperData.Instance.monsterId);

		int partyMonsterLuck = boxGeneralMonsterData.luck + (int)partyAllyData["extra_luck"].Number;
		int partyAllyLuck = allyGeneralMonsterData.luck + FriendHelperData.Instance.extraLuck;

		// Luck is a percent: luck 25 gives 0.25, so a Random.value roll at or below 0.25 earns a
		// drop, and luck of 100 or more always does.
		float rngOdds = UnityEngine.Random.value;
		// check
		if (rngOdds <= partyMonsterLuck * 0.01f)
		{
			GenerateRewards();
		}
		else
		{
			this.rewardTypes.Add(RewardType.None);
			this.rewardIds.Add(0);
			this.rewardAmount.Add(0);		
		}

		// A second, independent roll for the ally luck fills the fifth slot.
		rngOdds = UnityEngine.Random.value;
		// check
		if (rngOdds <= partyAllyLuck * 0.01f)
		{
			GenerateRewards();
		}
		else
		{
			this.rewardTypes.Add(RewardType.None);
			this.rewardIds.Add(0);
			this.rewardAmount.Add(0);		
		}
	}
}

/*
 * Fills a grid with a quest's possible drop rewards, monsters first and then evolution items, with
 * at most maxRewardViewLimit icons in all. Normal quests show only pool entries whose odds are at
 * or below the matching threshold, while event quests show every entry. A reward already collected
 * for that quest shows its real icon; the others show an empty or unknown icon.
 */
using Boomlagoon.JSON;
using UnityEngine;
using System.Collections.Generic;

public class RewardViewHelper : MonoBehaviour {
	
	public UIGrid grid;
	public GameObject questSelectMonsterIconPrefab;
	public GameObject questSelectEvoItemPrefab;
	
	public int maxRewardViewLimit = 6;
	
	public void SetupRewardView(int questId, JSONObject rewardData, bool isEvent) {
		int monsterCount = rewardData["after_battle_reward_pool"].Obj["monsters"].Array.Length;
		int evoItemCount = rewardData["after_battle_reward_pool"].Obj["evolutions"].Array.Length;
		
		int counter = 0;
		
		IconHelper monsterIcon;

		int i;
		List<int> evoItems;
		List<int> monsterIDs;
		if (! isEvent) {		
			evoItems = LocalSaveManager.Instance.GetNormalQuestCollectedRewardDropEvolutionItems(questId);
			monsterIDs = LocalSaveManager.Instance.GetNormalQuestCollectedRewardDropMonsters(questId);
		}
		else
		{			
			evoItems = LocalSaveManager.Instance.GetEventQuestCollectedRewardDropEvolutionItems(questId);
			monsterIDs = LocalSaveManager.Instance.GetEventQuestCollectedRewardDropMonsters(questId);
		}
		
		for (i = 0; i < monsterCount; i++) {
			int id = (int)rewardData["after_battle_reward_pool"].Obj["monsters"].Array[i].Obj["monster_id"].Number;	
			
			// The odds test applies only to normal quests; isEvent alone admits an entry.
			if(
				(
				rewardData["after_battle_reward_pool"].Obj["monsters"].Array[i].Obj["odds"].Number <= 
				Constants.rewardDropMapViewMonsterChancesThreshold) || isEvent
			)
			{				
				monsterIcon = ((GameObject)Instantiate(questSelectMonsterIconPrefab)).GetComponent<IconHelper>();				
				if(monsterIDs.Contains(id))
				{
					monsterIcon.SetUiGeneric(id);
				}
				else
				{
					monsterIcon.SetEmpty();
				}
				monsterIcon.gameObject.name = counter.ToString("D2");
				monsterIcon.transform.parent = grid.transform;
				monsterIcon.transform.localScale = Vector3.one;
				monsterIcon.gameObject.SetActive(true);
				counter++;
				if(counter == maxRewardViewLimit)
				{
					// Reaching the limit here returns, so no evolution items are added; for
					// example, 6 qualifying monsters fill the whole view.
					return;
				}
			}
			
		}
		
		for (i = 0; i < evoItemCount; i++) {
			
			if(( rewardData["after_battle_reward_pool"].Obj["evolutions"].Array[i].Obj["odds"].Number <= 
				Constants.rewardDropMapViewEvoItemChancesThreshold) || isEvent)
			{
				EvoItemRewardIcon evoIcon = ((GameObject)Instantiate(questSelectEvoItemPrefab)).GetComponent<EvoItemRewardIcon>();				

				var id = (int)rewardData["after_battle_reward_pool"].Obj["evolutions"].Array[i].Obj["evolution_item_id"].Number;
				
				if (evoItems.Contains(id)) {				
					evoIcon.SetupEvoItem(DBManager.Instance.GetEvolutionItemTextureName(id));
				}
				else {
					evoIcon.SetupUnknown();
				}
				
				// Names continue the shared counter. With 4 qualifying monsters and 3 items, only
				// 2 items are added, named 04 and 05.
				evoIcon.gameObject.name = counter.ToString("D2");
				evoIcon.transform.parent = grid.transform;
				evoIcon.transform.localScale = Vector3.one;
				evoIcon.gameObject.SetActive(true);
				counter++;
				if(counter == maxRewardViewLimit)
				{
					break;
				}
			}				
		}
	}
}

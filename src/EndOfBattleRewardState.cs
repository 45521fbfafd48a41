/*
 * Holds end-of-battle rewards in a form that can be saved and restored with ES2Writer and
 * ES2Reader. ExtractData copies the totals and treasure list from an EndOfBattleRewards object.
 * SerializeData writes the three totals, then the treasure count, then each treasure's reward type
 * name followed by its id. DeserializeData must read them back in exactly that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;

[Serializable]
public class EndOfBattleRewardState {
	
	public int totalCoinDrop;
	
	public int totalRedCoinDrop;
	
	public int totalMagicStoneDrop;

	public List<TreasureDrop> treasureList;

	Dictionary<string, RewardType> __rewardTypeLookUp;

	public EndOfBattleRewardState() {
		treasureList = new List<TreasureDrop>();
		// Maps enum names, as written by SerializeData, back to RewardType values. Only names
		// added here can be read back, and an unknown name makes the dictionary indexer throw
		// KeyNotFoundException.
		__rewardTypeLookUp = new Dictionary<string, RewardType>();
		__rewardTypeLookUp.Add(RewardType.Gold.ToString(), RewardType.Gold);
		__rewardTypeLookUp.Add(RewardType.Evolution.ToString(), RewardType.Evolution);
		__rewardTypeLookUp.Add(RewardType.MagicStone.ToString(), RewardType.MagicStone);
		__rewardTypeLookUp.Add(RewardType.Monster.ToString(), RewardType.Monster);
		__rewardTypeLookUp.Add(RewardType.None.ToString(), RewardType.None);
	}
	public void ExtractData(EndOfBattleRewards data) {
		totalCoinDrop = data.totalCoinDrop;
		totalRedCoinDrop = data.totalRedCoinDrop;
		totalMagicStoneDrop = data.totalMagicStoneDrop;
		// Builds a new list from data.treasureList, so adding or removing entries in one list
		// leaves the other unchanged.
		treasureList = new List<TreasureDrop>(data.treasureList);

	}
	
	public void SerializeData (ES2Writer writer) {
		writer.Write(totalCoinDrop);
		writer.Write(totalRedCoinDrop);
		writer.Write(totalMagicStoneDrop);
		writer.Write(treasureList.Count);
		for (int i = 0; i < treasureList.Count; ++i) {
			writer.Write(treasureList[i].rewardType.ToString());
			writer.Write(treasureList[i].id);
		}
	}
	
	public void DeserializeData(ES2Reader reader) {
		totalCoinDrop = reader.Read<int>();
		totalRedCoinDrop = reader.Read<int>();
		totalMagicStoneDrop = reader.Read<int>();
		int count = reader.Read<int>();
		// Entries are appended to the existing treasureList, so only a freshly constructed
		// instance ends up holding exactly count items.
		for (int i = 0; i < count; ++i) {
			var type = __rewardTypeLookUp[reader.Read<string>()];
			var id = reader.Read<int>();
			treasureList.Add(new TreasureDrop(type, id));
		}
	}
}

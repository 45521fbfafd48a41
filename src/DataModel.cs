/*
 * Defines plain data holders for monsters, evolution, evolution items and missions. The only logic
 * is in MissionData's constructor, which turns a reward type string into a RewardType.
 * MonsterEvolutionData pairs two stat sets with a list of item id and amount pairs.
 * EvolutionItemData keeps its own list of transmute materials, each an id and an amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IdAndAmountData {
	
	public int amount;
	public int id = Constants.defaultId;
	
	public IdAndAmountData(int id, int amount) {
		this.id = id;
		this.amount = amount;
	}
}

public class GeneralMonsterData {
	public int id;
	public string monsterName;
	public int level;
	public int maxLevel;
	public int attack;
	public int maxAttack;
	public float speed;
	public float maxSpeed;
	public int luck;
	public int hp;
	public int maxHp;
	public string race;
	public string type;
	public string shotType;
	public int rarity;
	public Elements element;
	public string activeSkillName;
	public string activeSkillDescription;
	public int activeSkillCountdown;
	public string passiveSkillName = string.Empty;
	public string reactiveSkillName;
	public string reactiveSkillDescription;
	public int reactiveSkillDamage;
}

public class MonsterEvolutionData {

	public GeneralMonsterData baseData;
	public GeneralMonsterData evolvedData;
	public List<IdAndAmountData> evoItemData;
	public string evolvedMonsterIconName = string.Empty;

	/// <summary>
	/// Creates the nested objects up front, so baseData, evolvedData and evoItemData are non-null
	/// as soon as construction finishes.
	/// </summary>
	public MonsterEvolutionData() {
		baseData = new GeneralMonsterData();
		evolvedData = new GeneralMonsterData();
		evoItemData = new List<IdAndAmountData>();
	}
}

public class EvolutionItemData {
	public int id;
	public string atlasSpriteName ;
	public string name ;
	public string description ;
	public List<EvolutionItemTransmuteMaterial> transmuteMaterials = new List<EvolutionItemTransmuteMaterial>();
}

public class EvolutionItemTransmuteMaterial {
	public int id;
	public int amount;
}

public class MissionData {

	public int id;
	public string missionName;
	public string missionDescription;
	public RewardType rewardType;
	public int rewardId;
	public int rewardAmount;
	
	public MissionData(int id, string missionName, string missionDescription, string rewardType, int rewardId, int rewardAmount) {
		this.id = id;
		this.missionName = missionName;
		this.missionDescription = missionDescription;
		
		// The parameter is lowercased with the current culture first, so "Gold", "GOLD" and "gold"
		// all map to RewardType.Gold. A null string throws a NullReferenceException here.
		rewardType = rewardType.ToLower();
		
		if (rewardType == "evolutionitem") {
			this.rewardType = RewardType.Evolution;
		} else if (rewardType == "magicstone") {
			this.rewardType = RewardType.MagicStone;
		} else if (rewardType == "gold") {
			this.rewardType = RewardType.Gold;
		} else if (rewardType == "friendpoint") {
			this.rewardType = RewardType.FriendPoint;
		} else if (rewardType == "monster") {
			this.rewardType = RewardType.Monster;
		} else {
			this.rewardType = RewardType.MagicStone;
			Debug.LogError("Mission Reward type unknown. Mission ID: " + id);
		}
		
		this.rewardId = rewardId;
		this.rewardAmount = rewardAmount;
	}
}

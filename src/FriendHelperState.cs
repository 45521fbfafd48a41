/*
 * Saved snapshot of a friend helper's player and monster data, filled from a FriendHelperData by
 * ExtractData and stored through ES2. SerializeData and DeserializeData handle the same ten fields
 * in the same order. A new field must be added at the same position in both, or every later read
 * picks up the wrong value.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class FriendHelperState {

	public int playerId;

	/// <summary>
	/// This default holds only until ExtractData or DeserializeData overwrites it.
	/// </summary>
	public string playerName = "hooligan";

	public int currentLevel;

	public bool isFriend;

	public int monsterId;

	public int monsterLevel;

	public int extraHp;

	public int extraAttack;

	public int extraSpeed;

	public int extraLuck;
	
	public void ExtractData(FriendHelperData data) {
		playerId = data.playerId;
		playerName = data.playerName;
		currentLevel = data.currentLevel;
		isFriend = data.isFriend;
		monsterId = data.monsterId;
		monsterLevel = data.monsterLevel;
		extraHp = data.extraHp;
		extraAttack = data.extraAttack;
		extraSpeed = data.extraSpeed;
		extraLuck = data.extraLuck;
	}
	
	public void SerializeData (ES2Writer writer) {
		writer.Write(playerId);
		writer.Write(playerName);
		writer.Write(currentLevel);
		writer.Write(isFriend);
		writer.Write(monsterId);
		writer.Write(monsterLevel);
		writer.Write(extraHp);
		writer.Write(extraAttack);
		writer.Write(extraSpeed);
		writer.Write(extraLuck);
	}
	
	public void DeserializeData(ES2Reader reader) {
		playerId = reader.Read<int>();
		playerName = reader.Read<string>();
		currentLevel = reader.Read<int>();
		isFriend = reader.Read<bool>();
		monsterId = reader.Read<int>();
		monsterLevel = reader.Read<int>();
		extraHp = reader.Read<int>();
		extraAttack = reader.Read<int>();
		extraSpeed = reader.Read<int>();
		extraLuck = reader.Read<int>();
	}
	
	public FriendHelperState() {
	}
	
}

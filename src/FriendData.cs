/*
 * Holds a friend's profile and the stats of their monster. The longer constructor sets every
 * field. The shorter one sets only id, name, levels, monster id and login time, leaving the
 * monster stats at zero and element at its default.
 */
using System;

public class FriendData {

	public int id;
	public string name;
	public int level;
	public int monsterId;
	public int monsterLevel;
	public int monsterHp;
	public int monsterAttack;
	public float monsterSpeed;
	public int monsterLuck;
	public Elements element;
	/// <summary>
	/// This initializer runs before either constructor body, and both constructors then replace it
	/// with their lastLoginTime argument.
	/// </summary>
	public string lastLoginTime = System.DateTime.Now.ToString ();
	
	public FriendData(int id, string name, int level, int monsterId, int monsterLevel, int monsterHp, int monsterAttack, float monsterSpeed, int monsterLuck, string lastLoginTime, Elements element) {
		this.id = id;
		this.name = name;
		this.level = level;
		this.monsterId = monsterId;
		this.monsterLevel = monsterLevel;
		this.monsterHp = monsterHp;
		this.monsterAttack = monsterAttack;
		this.monsterSpeed = monsterSpeed;
		this.monsterLuck = monsterLuck;
		this.lastLoginTime = lastLoginTime;
		this.element = element;
	}
	
	public FriendData(int id, string name, int level, int monsterId, int monsterLevel, string lastLoginTime) {
		this.id = id;
		this.name = name;
		this.level = level;
		this.monsterId = monsterId;
		this.monsterLevel = monsterLevel;
		this.lastLoginTime = lastLoginTime;
	}
}

/*
 * Stores one owned monster's box id, monster id, level, extra stats, experience, obtain time and
 * lock flag. Clone produces a second object with every property set from the source, so changes to
 * either object's properties leave the other unchanged.
 */
using System;
using UnityEngine;

/// <summary>
/// Ally box data.
/// Tracks the data of a monster owned by the player.
/// </summary>
public class AllyBoxData {
	
	/// <summary>
	/// New entries start at level 1 with Constants.defaultId and are stamped with the local time as
	/// 17 digits, from the four-digit year down to milliseconds. Because the width is fixed,
	/// comparing two stamps as text gives the same order as comparing the times.
	/// </summary>
	public AllyBoxData() {
		this.id = Constants.defaultId;
		this.monster_id = 0;
		this.current_level = 1;
		this.extra_hp = 0;
		this.extra_attack = 0;
		this.extra_speed = 0.0001;
		this.extra_luck = 0;
		this.current_exp = 0;
		this.obtained_timestamp = System.DateTime.Now.ToString ("yyyyMMddHHmmssfff");
		this.is_lock = false;
	}
	
	public int id{get;set;}

	public int monster_id{get;set;}
	
	public int current_level{get;set;}

	public int extra_hp{get;set;}
	
	public int extra_attack{get;set;}
	
	public double extra_speed{get;set;}
	
	public int extra_luck{get;set;}
	
	public int current_exp{get;set;}
	
	public string obtained_timestamp{ get; set; }
	
	public bool is_lock{ get; set; }
	
	/// <summary>
	/// Each property is assigned from this instance, which replaces the default id and the fresh
	/// timestamp that the new object's constructor set.
	/// </summary>
	public AllyBoxData Clone () {
		AllyBoxData toReturn = new AllyBoxData();
		toReturn.id = id;
		toReturn.monster_id = monster_id;
		toReturn.current_level = current_level;
		toReturn.extra_hp = extra_hp;
		toReturn.extra_attack = extra_attack;
		toReturn.extra_speed = extra_speed;
		toReturn.extra_luck = extra_luck;
		toReturn.current_exp = current_exp;
		toReturn.obtained_timestamp = obtained_timestamp;
		toReturn.is_lock = is_lock;
		return toReturn;
	}
}

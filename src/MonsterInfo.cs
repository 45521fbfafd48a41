/*
 * Pairs a monster id with evolves_to_id, whose default is -1. ToString prints, for example,
 * "[MonsterInfo] id=1, evolves_to_id=-1".
 */
using System;
using Error = App42.Service.Game.Exception.Error;
using Score = App42.Service.Game.Score;
using Game = App42.Service.Game.Game;
using LeaderboardType = App42.Service.Game.LeaderboardType;

class MonsterInfo {

	public int id = 1;

	public int evolves_to_id = -1;
	
	public override string ToString() {
		return string.Format("[MonsterInfo] id={0}, evolves_to_id={1}", id, evolves_to_id);
	}
}

/*
 * Holds a stage record with its player id and the ids of completed quests.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageProgressionData {
	public int id;
	public int level;
	public int player_id;
	public List<int> quest_completed = new List<int>();
}

/*
 * Pairs an ally box id and a monster id with an int sort key. The two-argument constructor leaves
 * sortData at 0.
 */
using UnityEngine;

public class SortIntAllyBoxData {

	public int id;
	public int monsterId;
	public int sortData;

	public SortIntAllyBoxData(int id, int monsterId) {
		this.id = id;
		this.monsterId = monsterId;
	}
	
	public SortIntAllyBoxData(int id, int monsterId, int sortData) {
		this.id = id;
		this.monsterId = monsterId;
		this.sortData = sortData;
	}
}

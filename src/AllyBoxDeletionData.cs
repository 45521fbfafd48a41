/*
 * Pairs an id with an integer is_destroy flag, both defaulting to 1.
 */
using UnityEngine;

public class AllyBoxDeletionData {
	public int id = 1;
	public int is_destroy = 1;
}

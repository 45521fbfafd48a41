/*
 * Serializable wrapper around a list of monster ids.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class MonsterIdList {

	public List<int> monsterId;
}

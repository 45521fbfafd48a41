using UnityEngine;

/// <summary>
/// One pool of ItemPoolManager: its key, the prefab and how many copies it starts with.
/// </summary>
[System.Serializable]
public class PoolItem
{
	public string name;
	public GameObject Item;
	public int initialAmountToPool;
}

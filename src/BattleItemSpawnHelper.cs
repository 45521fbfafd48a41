/*
 * A single scene-wide spawner. It rolls whether to drop an item, picks one of itemNameToSpawn with
 * equal weight, and spawns it through ItemPoolManager at a random point on one edge of a
 * rectangle. Pickups add and remove themselves in battleItemPickups while active, which lets
 * ClearItems deactivate them all. A spawn position is always prepared in advance and rerolled
 * after use.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleItemSpawnHelper : MonoBehaviour
{
    public static BattleItemSpawnHelper Instance = null;

    public float minPositionX, maxPositionX, minPositionY, maxPositionY;

    private Vector3 spawnPosition = Vector3.zero;

    private float currentChances;
    private float chances;
    private float itemChances;
    private float positionChances;

    public float spawnItemChance = 0.05f;
    public List<string> itemNameToSpawn;
    public List<BattleItemPickup> battleItemPickups;

    private void Awake()
    {
        if (Instance != null)
        {
            // A second copy removes only this component and leaves the first Instance in place.
            Destroy(this);
            return;
        }
        Instance = this;
        // Each item's equal share of the selection roll; 4 items give 0.25 each.
        itemChances = 1f / itemNameToSpawn.Count;

        SetPosition();
    }

    /// <summary>
    /// Picks one of four edges with equal odds. Above 0.75 the point is on x = maxPositionX, above
    /// 0.5 on x = minPositionX, above 0.25 on y = minPositionY, and otherwise on y = maxPositionY.
    /// The other coordinate is random within its range.
    /// </summary>
    private void SetPosition()
    {
        positionChances = Random.Range(0f, 1f);

        if (positionChances > 0.75f)
        {
            spawnPosition.x = maxPositionX;
            spawnPosition.y = Random.Range(minPositionY, maxPositionY);
        }
        else if (positionChances > 0.5f)
        {
            spawnPosition.x = minPositionX;
            spawnPosition.y = Random.Range(minPositionY, maxPositionY);
        }
        else if (positionChances > 0.25f)
        {
            spawnPosition.y = minPositionY;
            spawnPosition.x = Random.Range(minPositionX, maxPositionX);
        }
        else
        {
            spawnPosition.y = maxPositionY;
            spawnPosition.x = Random.Range(minPositionX, maxPositionX);
        }
    }

    public void RegisterPickup(BattleItemPickup pickup)
    {
        battleItemPickups.Add(pickup);
    }

    public void DeregisterPickup(BattleItemPickup pickup)
    {
        battleItemPickups.Remove(pickup);
    }

    public void ForceSpawnItem()
    {
        SoundManager.Instance.Play(SFX.ItemPickupAppear);
        // Uses the position prepared earlier, then rolls a fresh one for the next spawn.
        ItemPoolManager.Instance.UseItem(itemNameToSpawn[Random.Range(0, itemNameToSpawn.Count)], spawnPosition, this.transform.rotation.eulerAngles);
        SetPosition();
    }

    public void SpawnItem()
    {
        chances = Random.Range(0f, 1f);

        // Only a roll at or below spawnItemChance continues, so 0.05 gives about a 5% chance per
        // call.
        if (chances > spawnItemChance)
        {
            return;
        }

        chances = Random.Range(0f, 1f);
        currentChances = 1f;

        // Walks the thresholds down by one share per item. With 4 items and a roll of 0.6, the
        // threshold is 0.75 at i = 0 (no spawn) and 0.5 at i = 1, so item 1 spawns. The position
        // is rerolled on each pass, and the spawn uses the position from its own pass.
        for (int i = 0; i < itemNameToSpawn.Count; i++)
        {
            currentChances -= itemChances;
            SetPosition();

            if (currentChances <= chances)
            {
                SoundManager.Instance.Play(SFX.ItemPickupAppear);
                ItemPoolManager.Instance.UseItem(itemNameToSpawn[i], spawnPosition, this.transform.rotation.eulerAngles);
                break;
            }
        }
    }

    public void ClearItems()
    {
        // Runs backwards because each SetActive(false) leads to DeregisterPickup, which removes
        // the entry from this list during the loop.
        for(int i = battleItemPickups.Count - 1; i >= 0; i--)
        {
            battleItemPickups[i].gameObject.SetActive(false);
        }
    }
}

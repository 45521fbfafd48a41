/*
 * Manages one party. Drop containers and slot instances are parallel lists matched by index, and
 * boxIds mirrors the containers' ids. Initialization and every accepted drop refill boxIds in
 * container order and refresh each slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamUpSlotsManager : MonoBehaviour
{
	public TeamUpManager teamUpManager;
	public List<TeamUpSlotInstance> slotInstances;
    public List<TeamUpDropContainer> dropContainers;
	public List<int> boxIds;

    void Start()
    {
		// Falls back to the singleton when no manager is assigned in the inspector.
		if(teamUpManager == null)
		{
		    teamUpManager = TeamUpManager.Instance;
		}
    }
	
	/// <summary>
	/// Duplicates are checked only within this party.
	/// </summary>
	public bool CanAddToTeam(int boxId)
	{
		for (int i = 0; i < dropContainers.Count; i++)
		{
			if(boxId == dropContainers[i].boxId)
			{
				return false;
			}
		}
		return true;
	}

	public void UpdateTeamUpFormation()
	{
		// Rebuilt from the containers, so the order follows dropContainers. slotInstances needs at
		// least as many entries.
		boxIds.Clear();
		for (int i = 0; i < dropContainers.Count; i++)
		{
			boxIds.Add(dropContainers[i].boxId);
            slotInstances[i].UpdateSlot(dropContainers[i].boxId);
		}
		teamUpManager.TeamHasChanged = true;
		// The sum of container health values, for example 1200 + 900 + 1500 = 3600.
		teamUpManager.totalHealth.text = GetTotalHealth() + "";
	}

    public void InitContainers(List<string> texturePaths, List<int> ids)
    {
		// A copy, so the caller clearing its list afterwards does not empty this party's ids.
		boxIds = new List<int>(ids);
        for (int i = 0; i < dropContainers.Count; i++)
        {
            dropContainers[i].Init(texturePaths[i], ids[i]);
            slotInstances[i].UpdateSlot(ids[i]);
        }
    }

	public int GetTotalHealth()
	{
		int health = 0;
		for (int i = 0; i < dropContainers.Count; i++)
        {
			health += dropContainers[i].health;
        }
        return health;
	}
}

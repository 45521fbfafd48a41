/*
 * Singleton registry of the serialized walls. It picks a random wall, a random unowned wall or the
 * longest-held wall, finds a wall by orientation, and neutralizes either all walls or only those
 * held by given owners.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WallManager : MonoBehaviour {
	public static WallManager Instance { get; private set; }

	[SerializeField]
	private List<WallStatus> walls;

	private void Awake() {
		if (WallManager.Instance != null) {
			Destroy(this);
			return;
		}

		WallManager.Instance = this;
	}

	public WallStatus GetRandomWall() {
		// Random.Range with ints excludes the maximum, so every index can be picked; an empty list
		// throws.
		return walls[Random.Range(0, walls.Count)];
	}

	public WallStatus GetRandomUnOwnedWall() {
		List<WallStatus> availableWalls = new List<WallStatus>();

		for (int i = 0; i < walls.Count; i++) {
			if (!walls[i].OwnerID.HasValue) {
				availableWalls.Add(walls[i]);
			}
		}

		if (availableWalls.Count > 0) {
			Debug.Log("Random wall...");
			return availableWalls[Random.Range(0, availableWalls.Count)];
		}
		else {
			Debug.Log("Overriding oldest wall...");
			// A wall never set offensive keeps _offensiveTime at 0, so its TimeSinceOffensive is
			// the largest and it sorts first.
			return walls.OrderByDescending(o => o.TimeSinceOffensive).ToList()[0];
		}
	}

	/// <summary>
	/// Returns the first wall with that orientation, or null after logging.
	/// </summary>
	public WallStatus GetWallAt(WallOrientation orientation) {
		foreach (WallStatus wall in walls) {
			if (wall.Orientation == orientation) {
				return wall;
			}
		}

		Debug.Log("[WallManager] No such wall of orientation " + orientation.ToString());
		return null;
	}

	public void NeutralizeAll() {
		for (int i = 0; i < walls.Count; i++) {
			walls[i].Neutralize();
		}
	}

	public void NeutralizeSelective(int ownerId) {
		for (int i = 0; i < walls.Count; i++) {
			// HasValue is also required, so an unowned wall, whose default value is 0, does not
			// match owner 0.
			if (ownerId == walls[i].OwnerID.GetValueOrDefault() && walls[i].OwnerID.HasValue) {
				walls[i].Neutralize();
			}
		}
	}

	public void NeutralizeSelective(List<int> ownerIds) {
		int ownerId = 0;
		for (int i = 0; i < walls.Count; i++) {
			if (!walls[i].OwnerID.HasValue) {
				continue;
			}

			ownerId = walls[i].OwnerID.Value;

			if (ownerIds.Contains(ownerId)) {
				walls[i].Neutralize();
			}
		}
	}
}

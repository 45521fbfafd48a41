/*
 * Wall that records whether it is offensive, along with its owner, damage, element and the time it
 * became offensive, and drives its flame effect. Its edge is stored as offsets from the wall's
 * position.
 */
using UnityEngine;

[System.Serializable]
public class Edge {
	public Vector3 p1			= new Vector3();
	public Vector3 p2			= new Vector3();
}

public class WallStatus : MonoBehaviour {
	[SerializeField]
	private WallOrientation orientation;

	[SerializeField]
	private Edge wallEdge = new Edge();

	[SerializeField]
	private WallFlameEffectHelper flameEffectHelper;

	private bool _isOffensive;
	private int _damage;
	private Elements _element;
	private int? _ownerId;

	/// <summary>
	/// Neutralize does not reset this, so TimeSinceOffensive keeps counting from the last
	/// SetOffensive.
	/// </summary>
	private float _offensiveTime;

	public void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;

		Gizmos.DrawCube(transform.position + wallEdge.p1, new Vector3(0.5f, 0.5f, 0.5f));
		Gizmos.DrawCube(transform.position + wallEdge.p2, new Vector3(0.5f, 0.5f, 0.5f));

		Gizmos.DrawLine(transform.position + wallEdge.p1, transform.position + wallEdge.p2);
	}

	public void SetOffensive(int ownerID, int damage, Elements element) {
		_isOffensive = true;
		_damage = damage;
		_element = element;
		_ownerId = ownerID;

		_offensiveTime = Time.time;
	}

	public void SetAblaze(float duration) {
		// Uses the element from the latest SetOffensive; after Neutralize the element is Normal,
		// which the flame helper shows as fire.
		Edge edge = GetWallEdge();
		flameEffectHelper.Grow(_element, edge.p1, edge.p2, duration);
	}

	public void Neutralize() {
		_isOffensive = false;
		_damage = 0;
		_element = Elements.Normal;
		_ownerId = null;

		flameEffectHelper.Deactivate();
	}

	public int? OwnerID {
		get { return _ownerId; }
	}

	public float TimeSinceOffensive {
		get { return Time.time - _offensiveTime; }
	}

	public bool IsOffensive {
		get { return _isOffensive; }
	}

	public Elements Element {
		get { return _element; }
	}

	public int Damage {
		get { return _damage; }
	}

	public WallOrientation Orientation {
		get { return orientation; }
	} 

	public Edge GetWallEdge() {
		// Adds only the position, ignoring rotation and scale, and returns a new Edge so that
		// callers cannot alter the stored offsets.
		return new Edge() {
			p1 = wallEdge.p1 + transform.position,
			p2 = wallEdge.p2 + transform.position
		};
	}
}

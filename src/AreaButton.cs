using UnityEngine;

/// <summary>
/// Area button.
/// This button is part of the view and is a child of AreaGAmeObject. With this, AreaGO can be easily accessed by any button.
/// </summary>
public class AreaButton : MonoBehaviour {
	
	/// <summary>
	/// Sent to the map manager when clicked; it must match an area the manager knows.
	/// </summary>
	public int areaId;

	/// <summary>
	/// Inform Map Manager, via EventDelegate, that the Area button is clicked.
	/// </summary>
	public void AreaClicked() {
		MapManager.Instance.AreaClicked (areaId);
	}
	
	public AreaButtonAnimHandler Icon
	{
		get
		{
			// Searched on each access, so it returns null when no child handler exists.
			return GetComponentInChildren<AreaButtonAnimHandler>();
		}
	}
}

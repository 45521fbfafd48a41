using UnityEngine;

/// <summary>
/// Holds the bottom tab toggles assigned in the inspector; the class has no logic of its own.
/// </summary>
public class Gui_bottom_TabManager : MonoBehaviour {

	public UIToggle[] toggleButtons;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

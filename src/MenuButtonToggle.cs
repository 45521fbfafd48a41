using UnityEngine;

// MenuButtonToggle is just for activating the callback
public class MenuButtonToggle : MainButtonToggle {
	/// <summary>
	/// The menu button waits a fixed 0.75 seconds instead of an animation length, and the empty
	/// overrides remove the animation and automatic scene load on enable.
	/// </summary>
	protected override void Awake()
	{
		wfs = new WaitForSeconds(0.75f);
	}
	
	protected override void OnEnable()
	{
	}
	
	protected override void OnDisable()
	{
	}
	
	/// <summary>
	/// Invoke the GoToScene function.
	/// </summary>
	public void MainMenuClicked()
	{
		// Loads the scene only when no MenuManager exists.
		if (MenuManager.Instance == null)
		{
			StartCoroutine(GoToScene());
		}
	}
}

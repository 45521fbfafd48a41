using UnityEngine;

/// <summary>
/// The GUI widgets point at reference atlases; once the GUI bundle for this device's resolution is
/// loaded, each reference is switched to the matching atlas from the bundle.
/// </summary>
public class ResolutionAliasSwitcher2 : MonoBehaviour {

	public static ResolutionAliasSwitcher2 Instance;

	[SerializeField] private UIAtlas referenceGui1;
	[SerializeField] private UIAtlas referenceGui2;
	[SerializeField] private UIAtlas referenceGui3;
	[SerializeField] private UIAtlas referenceOpening1;
	[SerializeField] private UIAtlas referenceOpening2;
	[SerializeField] private UIAtlas referenceNPC;
	[SerializeField] private UIAtlas referenceTutorial;

	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void UpdateReferences(GUITextureBundle bundle) {
		referenceGui1.replacement = bundle.Gui1;
		referenceGui2.replacement = bundle.Gui2;
		referenceGui3.replacement = bundle.Gui3;
		referenceOpening1.replacement = bundle.Opening1;
		referenceOpening2.replacement = bundle.Opening2;
		referenceNPC.replacement = bundle.NPC;
		referenceTutorial.replacement = bundle.Tutorial;

		Debug.Log("[ResolutionAliasSwitcher2] GUI atlases switched to " + AssetConstants.ImageQuality);
	}
}

using UnityEngine;

/// <summary>
/// Base of the overlay screens that work on the shared monster selector (sell, monster box,
/// evolution items).
/// </summary>
public class SceneOverlayManager : MonoBehaviour {

	protected virtual void Start() {
	}

	protected virtual void OnEnable() {
	}

	protected virtual void OnDisable() {
	}

	/// <summary>
	/// The selector is told the screen's root name, which decides its drag and click rules.
	/// </summary>
	protected void ShowMonsterSelector() {
		MainController.Instance.HideTopUiPart();
		UIMonsterSelector.Instance.ShowSelector(gameObject.name);
	}

	protected void HideMonsterSelector() {
		UIMonsterSelector.Instance.HideSelector();
	}
}

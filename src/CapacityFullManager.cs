/*
 * Over-capacity popup that shows how far the monster box is from its capacity and offers three
 * ways out: expand capacity, fuse or sell. Awake publishes the static Instance so other code can
 * call Show, and Start deactivates the object so it stays hidden until shown.
 */
using UnityEngine;

public class CapacityFullManager : MonoBehaviour {

	public static CapacityFullManager Instance { get; private set; }

	[SerializeField] private UILabel labelExcessCount;
	[SerializeField] private WindowTransitionHandler transitionHandler;
	[SerializeField] private LoadOverlayScene loaderSell;
	[SerializeField] private LoadOverlayScene loaderFusion;
	[SerializeField] private LoadOverlayScene loaderExpandCapacity;

	void Awake() {
		Instance = this;
	}

	void Start() {
		gameObject.SetActive(false);
	}

	void OnEnable() {
	}

	public void Show() {
		string infoText = Localization.Get("CAPACITY_FULL_INFO_1");
		// The count is the absolute gap between stored monsters and ally_box_capacity, e.g. 53
		// monsters with capacity 50 gives 3, wrapped in [FFF000]…[-] colour tags.
		string s = System.String.Format(infoText,
			"[FFF000]", (System.Math.Abs(DBManager.Instance.GetMonsterBoxIdsSortByObtained().Count - (int)(DBManager.Instance.GetPlayerData())["ally_box_capacity"].Number).ToString()),
			"[-]");
		labelExcessCount.text = s;
		transitionHandler.TransitionIn();
	}

	public void Hide() {
		transitionHandler.TransitionOut();
	}

	public void OnClickGoToExpand() {
		// Each button hides the popup, switches tabs, then opens its overlay.
		Hide();
		MainController.Instance.GoToTabbedScene(TabbedScene.Shop, 0.3f, true);
		loaderExpandCapacity.LoadOverlay();
	}

	public void OnClickGoToFusion() {
		Hide();
		MainController.Instance.GoToTabbedScene(TabbedScene.Party, 0.3f, true);
		loaderFusion.LoadOverlay();
	}

	public void OnClickGoToSell() {
		Hide();
		MainController.Instance.GoToTabbedScene(TabbedScene.Party, 0.3f, true);
		loaderSell.LoadOverlay();
	}
}

using UnityEngine;
using System;

/// <summary>
/// Persistent loading indicator and error popups around server queries. It lives in the
/// "LoadingTransitionOverlay" scene, which NetworkManager adds when no instance exists.
/// </summary>
public class LoadingTransitionHandler : MonoBehaviour {

	public static LoadingTransitionHandler Instance;

	public event Action OnServerQueryBegan;
	public event Action<bool> OnServerQueryEnded;

	[SerializeField]
	private GameObject backdrop;

	[SerializeField]
	private GameObject loadingWindow;

	[SerializeField]
	private GameObject okErrorWindow;
	[SerializeField]
	private UILabel okErrorTitleLabel;
	[SerializeField]
	private UILabel okErrorDescriptionLabel;
	[SerializeField]
	private GameObject okButton;

	[SerializeField]
	private GameObject retryErrorWindow;
	[SerializeField]
	private GameObject retryButton;

	[SerializeField]
	private GameObject maintenanceWindow;
	[SerializeField]
	private UILabel maintenanceDescriptionLabel;

	private UIEventListener.VoidDelegate onOkCallback;
	private UIEventListener.VoidDelegate onRetryCallback;

	private const string maintenanceTitleKey = "SERVER_MAINTENANCE_TITLE";
	private const string maintenanceDescriptionKey = "SERVER_MAINTENANCE_FEEDBACK";

	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		UIEventListener.Get(okButton).onClick = OnClickOk;
		UIEventListener.Get(retryButton).onClick = OnClickRetry;

		backdrop.SetActive(false);
		loadingWindow.SetActive(false);
		okErrorWindow.SetActive(false);
		retryErrorWindow.SetActive(false);
		maintenanceWindow.SetActive(false);
	}

	#region Loading
	/// <summary>
	/// Shows the indicator; with dimScreen the screen behind is dimmed as well.
	/// </summary>
	public void ShowLoadingWindow(bool dimScreen) {
		loadingWindow.SetActive(true);

		if (dimScreen) {
			backdrop.SetActive(true);
		}

		if (OnServerQueryBegan != null) {
			OnServerQueryBegan();
		}
	}

	/// <summary>
	/// fadeIn is true when the query succeeded: the screen comes back. On a failure the dimmed
	/// screen stays for the error window that follows.
	/// </summary>
	public void HideLoadingWindow(bool fadeIn) {
		loadingWindow.SetActive(false);

		if (fadeIn) {
			backdrop.SetActive(false);
		}

		if (OnServerQueryEnded != null) {
			OnServerQueryEnded(fadeIn);
		}
	}
	#endregion

	#region Error windows
	public void ShowOkErrorWindow() {
		ShowOkErrorWindow(null, Constants.NetworkErrorDefaultTitleKey, Constants.NetworkErrorDefaultDescriptionKey);
	}

	public void ShowOkErrorWindow(UIEventListener.VoidDelegate onOk, string titleKey, string descriptionKey) {
		Debug.Log("[LoadingTransitionHandler] " + titleKey + ": " + descriptionKey);

		onOkCallback = onOk;

		okErrorTitleLabel.text = Localization.Get(titleKey);
		okErrorDescriptionLabel.text = Localization.Get(descriptionKey);

		loadingWindow.SetActive(false);
		backdrop.SetActive(true);
		okErrorWindow.SetActive(true);
	}

	public void ShowRetryErrorWindow(UIEventListener.VoidDelegate onRetry) {
		Debug.Log("[LoadingTransitionHandler] Connection error, retry offered");

		onRetryCallback = onRetry;

		loadingWindow.SetActive(false);
		backdrop.SetActive(true);
		retryErrorWindow.SetActive(true);
	}

	/// <summary>
	/// startAt and endAt come from the server's START-AT and END-AT headers (yyyyMMddHHmmssfff).
	/// The window has no button: the game waits for the maintenance to end.
	/// </summary>
	public void ShowServerUnderMaintenance(string startAt, string endAt) {
		DateTime start = DBManager.Instance.ParseFormattedTimeStamp(startAt);
		DateTime end = DBManager.Instance.ParseFormattedTimeStamp(endAt);

		string period = start.ToString("yyyy/MM/dd HH:mm") + " - " + end.ToString("yyyy/MM/dd HH:mm");

		Debug.Log("[LoadingTransitionHandler] Server under maintenance: " + period);

		maintenanceDescriptionLabel.text = Localization.Get(maintenanceTitleKey) + "\n"
			+ Localization.Get(maintenanceDescriptionKey) + "\n" + period;

		loadingWindow.SetActive(false);
		backdrop.SetActive(true);
		maintenanceWindow.SetActive(true);
	}

	private void OnClickOk(GameObject go) {
		okErrorWindow.SetActive(false);
		backdrop.SetActive(false);

		if (onOkCallback != null) {
			onOkCallback(go);
		}
	}

	private void OnClickRetry(GameObject go) {
		retryErrorWindow.SetActive(false);
		backdrop.SetActive(false);

		// The callback runs last, since a retry may show this window again.
		onRetryCallback(go);
	}
	#endregion
}

using UnityEngine;

/// <summary>
/// Registers the device for push notifications; its device token goes to the game server with the
/// player data.
/// </summary>
[RequireComponent(typeof(ECPNManager))]
public class App42PushManager : MonoBehaviour {

	public static App42PushManager Instance;

	private ECPNManager ECPN;

	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
		ECPN = GetComponent<ECPNManager>();
	}

	public void RegisterForPush() {
		Debug.Log("[App42PushManager] Registering for push notifications");
		ECPN.RequestDeviceToken();
	}

	/// <summary>
	/// Null or empty until the push service has answered with a token.
	/// </summary>
	public string GetDevToken() {
		return ECPN.GetDevToken();
	}
}

/*
 * Keeps the most recently awakened instance as a static singleton. Expanding starts a network
 * coroutine. Its success callback stores the returned player data and hides the overlay, and its
 * failure callback shows an OK error window.
 */
using UnityEngine;

public class ExpandPartyManager : MonoBehaviour {
    public static ExpandPartyManager Instance;

    public SceneInstance sceneInstance;

    void Awake() {
        Instance = this;
    }

    private void ExpandPartySuccess(string data) {
        DBManager.Instance.UpdatePlayerData(data);
        sceneInstance.HideOverlay();
    }

    private void ExpandPartyFailed(string error) {
        LoadingTransitionHandler.Instance.ShowOkErrorWindow();
    }

    public void OnClickExpand() {
        Debug.Log("Expand slots!");
        StartCoroutine(NetworkManager.Instance.UpdatePlayerDataForExpandingPartySize(ExpandPartySuccess, ExpandPartyFailed));
    }

    public void OnClickGoToMagicStone() {
		// The overlay stays open unless a shop manager instance exists.
		if(ShopManager.Instance != null){
        	sceneInstance.HideOverlay();
		}
    }
}

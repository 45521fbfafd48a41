/*
 * Handles the dialog that restores stamina with a magic stone. When stamina isn't full it asks the
 * server to restore it; on success it deducts one stone locally, stores the returned stamina data
 * and swaps the confirmation window for a result window marked successful. When stamina is already
 * full no request is sent, and the result window shows the failure text. The magic-stone button
 * hides the overlay if a ShopManager exists, otherwise it opens the local magic stone window.
 */
using UnityEngine;

public class RecoverSpManager : MonoBehaviour {

    public static RecoverSpManager Instance;

	public SceneInstance sceneInstance;

	[SerializeField]
	private StaminaRecSuccessViewHandler successViewHandler;

	[SerializeField]
	private WindowTransitionHandler windowConfirmation;

	[SerializeField]
	private WindowTransitionHandler windowResult;

	[SerializeField]
	private WindowTransitionHandler windowMagicStone;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// The stone is deducted only after the server confirms. A failure only shows an error window
	/// and changes no local data.
	/// </summary>
	void OnRestoreSuccess(string data) {
		DBManager.Instance.AddMagicStone ( -1 );
		DBManager.Instance.UpdatePlayerDataStamina (data);
		
		successViewHandler.OnClickRecoverStamina (true);
		
		windowConfirmation.TransitionOut ();
		windowResult.TransitionIn ();
		
	}
	
	void OnRestoreFailed(string error) {
		LoadingTransitionHandler.Instance.ShowOkErrorWindow();
	}

	public void OnClickRestoreStamina() {
		Debug.Log ("Restore stamina!");
		
		if( !DBManager.Instance.IsStaminaFull() ){
			StartCoroutine(NetworkManager.Instance.UpdatePlayerDataForRecoverStaminaMagicStone(OnRestoreSuccess, OnRestoreFailed));
		}
		else {
			successViewHandler.OnClickRecoverStamina(false);
			
			windowConfirmation.TransitionOut ();
			windowResult.TransitionIn ();
		}

	}

	public void OnClickGoToMagicStone(){
        if (ShopManager.Instance != null)
        {
            sceneInstance.HideOverlay();
        }
        else
        {
            windowMagicStone.TransitionIn();
        }
	}

}

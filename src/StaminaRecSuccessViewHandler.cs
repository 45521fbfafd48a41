/*
 * Shows the success or failure text of the stamina restore result window, leaving exactly one of
 * the two labels active after each call. RecoverSpManager passes true after a server restore and
 * false when stamina was already full.
 */
using UnityEngine;

public class StaminaRecSuccessViewHandler : MonoBehaviour {

	[SerializeField]
	private UILabel textSuccessful;
	
	[SerializeField]
	private UILabel textFailed;

	public void OnClickRecoverStamina(bool isSuccessful) {

        if (isSuccessful)
        {
            textSuccessful.gameObject.SetActive(true);
            textFailed.gameObject.SetActive(false);
        }
        else
        {
			textSuccessful.gameObject.SetActive(false);
			textFailed.gameObject.SetActive(true);
        }

	}

}

/*
 * Handles the menu's recover-account button through the Facebook SDK. If a session already exists
 * it only logs the user id. Otherwise it starts a login, and the callback logs the result and the
 * resulting login state.
 */
using Facebook;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance;

    void Awake() {
		Instance = this;
	}

	void Start()
    {
		MainController.Instance.ShowBottomUiPart();
		UIMonsterInfoHelper.Instance.TransitionOut();
    }

    public void OnClickRecoverAccount() {
        Debug.Log("Recover old account!");
        if (FB.IsLoggedIn)
        {
            Debug.Log("Facebook userId: " + FB.UserId);
        }
        else
        {
            FB.Login("", OnLogin);
        }
    }

    private void OnLogin(FBResult result) {
        Debug.Log(result.Error);
        Debug.Log(result.Text);
        CheckFBStatus();
    }

    private void CheckFBStatus()
    {
        Debug.Log("User is" + (FB.IsLoggedIn ? " " : " not ") + "logged in!");

        if (FB.IsLoggedIn)
        {
            Debug.Log("Facebook userId: " + FB.UserId);
        }
    }
}

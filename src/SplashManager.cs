/*
 * Fades the screen in, waits, then downloads static game data. On success it stores the data and,
 * if the client and server versions agree, loads the Title scene with 0.5 passed to LoadScene. A
 * version mismatch, or a fetch error mentioning 401, shows an update window whose button opens the
 * store page. Any other fetch error shows a retry window that repeats the download.
 */
using UnityEngine;
using System;
using System.Collections;
using Boomlagoon.JSON;

public class SplashManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine(DoSplashSequence(2f));
	}

	IEnumerator DoSplashSequence(float duration) {

		ScreenFader.Instance.FadeIn ();

        // The wait is 2 / fadeSpeed seconds, e.g. a fadeSpeed of 2 waits 1 second.
        yield return new WaitForSeconds(1f / ScreenFader.Instance.fadeSpeed * 2f);

        FetchStaticData();

	}

	private void FetchStaticData() {
		StartCoroutine(NetworkManager.Instance.GetStaticData(FetchStaticDataSuccess, FetchStaticDataFailed));
	}

    private void FetchStaticDataSuccess(string data)
    {
        DBManager.Instance.SetupStaticData(data);
        if (DBManager.Instance.CheckClientServerGameVersion())
        {
            SceneManager.Instance.LoadScene("Title", 0.5f);
        }
        else
        {
            LoadingTransitionHandler.Instance.ShowOkErrorWindow(OnClickOpenStore
                , Constants.NetworkErrorUpdateTitleKey, Constants.NetworkErrorUpdateDescriptionKey
            );
        }
    }

    private void OnClickOpenStore(GameObject go)
    {
        Application.OpenURL(Constants.storeUrl);
    }

    private void OnClickRetryCallback(GameObject go){
        FetchStaticData();
    }

    private void FetchStaticDataFailed(String error)
    {
        // Matches "401" anywhere in the error text.
        if(error.Contains("401"))
        {
            LoadingTransitionHandler.Instance.ShowOkErrorWindow(OnClickOpenStore
                , Constants.NetworkErrorUpdateTitleKey, Constants.NetworkErrorUpdateDescriptionKey
            );
        } else
		{
			LoadingTransitionHandler.Instance.ShowRetryErrorWindow (OnClickRetryCallback);
		}
    }
    
}

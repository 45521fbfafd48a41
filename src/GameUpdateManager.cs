/*
 * Drives the content-update screen by listening to AssetBundleDownloader events and calling
 * Progress to advance it one stage at a time. Stages run in this order: fetch content info, then
 * download bundles, then all completed. Failures retry automatically until a limit is reached, and
 * after that a retry button appears. On success the screen loads monster icons and GUI textures,
 * then leaves for the next scene.
 */
using System.Collections;
using UnityEngine;

public class GameUpdateManager : MonoBehaviour
{
    public static GameUpdateManager Instance { get; private set; }

    [SerializeField]
    private UILabel labelCurrentProcess;

    [SerializeField]
    private UISprite progressBarFill;

    [SerializeField]
    private GameObject progressBarHolder;

    [SerializeField]
    private GameObject loadingAnim;

    [SerializeField]
    private GameObject btnRetry;

    [SerializeField]
    private WindowTransitionHandler transitionHandler;

    private AssetBundleDownloader downloader;

    private int attemptCount;

    private void Start()
    {
        // A second copy destroys itself, so only one instance handles downloader events.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        // Keeps the screen awake during downloads. It is restored in DelayedRedirection.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        HideRetryButton();
        HideProgressBar();

        downloader = AssetBundleDownloader.Instance;
        downloader.AddEventListener(AssetBundleDownloaderEvent.STATE_FETCHING_CONTENT_INFO_START, OnStartFetchUpdate);
        downloader.AddEventListener(AssetBundleDownloaderEvent.STATE_FETCHING_CONTENT_INFO_COMPLETED, OnCompleteFetchUpdate);
        downloader.AddEventListener(AssetBundleDownloaderEvent.STATE_PROCESS_FAILURE, OnProcessFailure);
        downloader.AddEventListener(AssetBundleDownloaderEvent.STATE_ALL_COMPLETED, OnProcessSuccess);
        downloader.Init();

        downloader.Progress();
    }

    private void OnDestroy(){
        if (Instance == this)
            Instance = null;
    }

    public void OnClickRetry()
    {
        attemptCount = 0;
        HideRetryButton();

        downloader.Progress();
    }

    private void OnProcessSuccess(AssetBundleDownloaderEvent e)
    {
        SetCurrentProgressLocalizeKey("GAME_UP_TO_DATE");
        HideLoadingAnimation();
        HideRetryButton();

        InitializeData();
    }

    private void OnProcessFailure(AssetBundleDownloaderEvent e)
    {
        Debug.Log(e.error);

        // attemptCount counts failures since the last progress event or retry click. The first
        // five failures each trigger another Progress, and the sixth shows the retry button.
        if(attemptCount >= AssetConstants.MaxReconnectionAttempts)
        {
            SetCurrentProgress("Connection failed! Connect to a WiFi for a better gaming experience");
            HideLoadingAnimation();
            HideProgressBar();

            ShowRetryButton();
        }
        else
        {
            attemptCount++;
            downloader.Progress();
        }
    }

    private void OnStartFetchUpdate(AssetBundleDownloaderEvent e)
    {
        SetCurrentProgress("Checking for new content");
        SetCurrentProgressLocalizeKey("CHECK_FOR_NEW_CONTENT");
        ShowLoadingAnimation();
    }

    /// <summary>
    /// Download listeners are attached only after the content info arrives, and then the next stage
    /// is started.
    /// </summary>
    private void OnCompleteFetchUpdate(AssetBundleDownloaderEvent e)
    {
        downloader.AddEventListener(AssetBundleDownloaderEvent.STATE_DOWNLOAD_START, OnStartDownload);
        downloader.AddEventListener(AssetBundleDownloaderEvent.STATE_DOWNLOAD_PROGRESSED, OnProgressedDownload);
        downloader.AddEventListener(AssetBundleDownloaderEvent.STATE_DOWNLOAD_COMPLETED, OnCompleteDownload);
        downloader.Progress();
    }

    private void OnStartDownload(AssetBundleDownloaderEvent e)
    {
        progressBarFill.fillAmount = 0f;

        if(e.bundlesToDownload == 0)
        {
            SetCurrentProgress("Game is up-to-date!");
            SetCurrentProgressLocalizeKey("GAME_UP_TO_DATE");
            HideLoadingAnimation();
            HideProgressBar();
        }
        else
        {
            SetCurrentProgress(string.Format("Downloading new content ({0}/{1})", e.bundlesDownloaded, e.bundlesToDownload));
            SetCurrentProgress(string.Format(Localization.Get("DOWNLOADING_CONTENT"), e.bundlesDownloaded, e.bundlesToDownload));
            ShowProgressBar();
            ShowLoadingAnimation();
        }
    }

    private void OnProgressedDownload(AssetBundleDownloaderEvent e)
    {
        SetCurrentProgress(string.Format("Downloading new content ({0}/{1})", e.bundlesDownloaded, e.bundlesToDownload));
        SetCurrentProgress(string.Format(Localization.Get("DOWNLOADING_CONTENT"), e.bundlesDownloaded, e.bundlesToDownload));
        progressBarFill.fillAmount = e.progress;

        // Any download progress resets the failure count, so only consecutive failures reach the
        // limit.
        attemptCount = 0;
    }

    /// <summary>
    /// Advances the downloader to its next stage once a download finishes.
    /// </summary>
    private void OnCompleteDownload(AssetBundleDownloaderEvent e)
    {
        progressBarFill.fillAmount = 1f;

        downloader.Progress();
    }

    private IEnumerator DelayedRedirection()
    {
    	// The downloader is released before leaving, as it is no longer needed.
    	AssetBundleDownloader.Dispose();
    	
        yield return new WaitForSeconds(0.5f);
        
        HideLoadingAnimation();
        transitionHandler.TransitionOut();

        yield return new WaitForSeconds(0.5f);
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        
        // When a MapManager instance already exists, this object is removed and no scene is
        // loaded.
        if (MapManager.Instance != null)
        {
            DestroyImmediate(gameObject);
            yield break;
        }

        // A first run, or a save without tutorial 0 completed, goes to OpeningCinematics. Every
        // other case goes to LoadPlayerData without a fade.
        if (LocalSaveManager.Instance.IsFirstTimeRun)
        {
            ScreenFader.Instance.FadeOut();
            // Waits for the fade to finish: a fadeSpeed of 2 gives 0.5 seconds.
            yield return new WaitForSeconds(1.0f / ScreenFader.Instance.fadeSpeed);

            TitleBackDropManager.Instance.Dismiss();
            SceneManager.Instance.LoadScene("OpeningCinematics");
        }
        else if (!LocalSaveManager.Instance.tutorialCompleted.Contains(0))
        {
            ScreenFader.Instance.FadeOut();
            yield return new WaitForSeconds(1.0f / ScreenFader.Instance.fadeSpeed);

            TitleBackDropManager.Instance.Dismiss();
            SceneManager.Instance.LoadScene("OpeningCinematics");
        }
        else
        {
            SceneManager.Instance.LoadScene("LoadPlayerData");
        }
    }

    private void Redirection()
    {
        StartCoroutine(DelayedRedirection());
    }

    /// <summary>
    /// Runs the steps in sequence: monster icons finish loading before GUI textures, and
    /// redirection starts only after both.
    /// </summary>
    private IEnumerator DelayedInitializeData()
    {
        yield return new WaitForSeconds(1.0f);

        SetCurrentProgress("Initializing data");
        SetCurrentProgressLocalizeKey("INITIALIZE_DATA");
        ShowLoadingAnimation();

        // Download all monster images
        yield return StartCoroutine(AssetBundleManager.Instance.InitializeAllMonsterIcons());

        yield return StartCoroutine(HandleGUIReplacement());
        Redirection();
    }
    private void InitializeData()
    {
        StartCoroutine(DelayedInitializeData());
    }
    
    /// <summary>
    /// The bundle is filled by the coroutine, so UpdateReferences runs only after it has finished.
    /// </summary>
    private IEnumerator HandleGUIReplacement ()
    {
        // download GUI icons
        GUITextureBundle bundle = new GUITextureBundle();
        yield return StartCoroutine(AssetBundleManager.Instance.GetGUITextureBundle(bundle));
        ResolutionAliasSwitcher2.Instance.UpdateReferences(bundle);
    }

    private void HideRetryButton()
    {
        btnRetry.SetActive(false);
    }

    private void ShowRetryButton()
    {
        btnRetry.SetActive(true);
    }

    private void HideLoadingAnimation()
    {
        loadingAnim.SetActive(false);
    }

    private void ShowLoadingAnimation()
    {
        loadingAnim.SetActive(true);
    }

    private void HideProgressBar()
    {
        progressBarHolder.SetActive(false);
    }

    private void ShowProgressBar()
    {
        progressBarHolder.SetActive(true);
    }

    private void SetCurrentProgress(string process)
    {
        labelCurrentProcess.text = process;
    }

    /// <summary>
    /// Replaces any text set by SetCurrentProgress with the localized string.
    /// </summary>
    private void SetCurrentProgressLocalizeKey(string localizationKey)
    {
        labelCurrentProcess.text = Localization.Get(localizationKey);
    }
}

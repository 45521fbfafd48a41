/// <summary>
/// What AssetBundleDownloader tells its listeners; the STATE_ names are the events they listen to.
/// </summary>
public class AssetBundleDownloaderEvent
{
	public const string STATE_FETCHING_CONTENT_INFO_START = "FetchingContentInfoStart";
	public const string STATE_FETCHING_CONTENT_INFO_COMPLETED = "FetchingContentInfoCompleted";
	public const string STATE_DOWNLOAD_START = "DownloadStart";
	public const string STATE_DOWNLOAD_PROGRESSED = "DownloadProgressed";
	public const string STATE_DOWNLOAD_COMPLETED = "DownloadCompleted";
	public const string STATE_ALL_COMPLETED = "AllCompleted";
	public const string STATE_PROCESS_FAILURE = "ProcessFailure";

	public int bundlesToDownload;
	public int bundlesDownloaded;
	public float progress;
	public string error;
}

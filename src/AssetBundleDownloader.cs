/*
 * Keeps the device's asset bundle cache in step with a remote content list, as a hidden singleton
 * that survives scene loads. Init resets the stage counter, and each Progress call runs one stage
 * of ExecuteProcess. Stage 0 downloads and parses the XML content list into remoteBundlesInfo.
 * Stage 1 downloads every bundle not already cached at its listed version. Stage 2 marks the run
 * complete and starts the promo image update. A stage advances step only when it succeeds, so the
 * caller must call Progress again after each stage's completion event, which is delivered with the
 * other events through the string-keyed listener lists in eventTable.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Reads content information xml file 
/// </summary>
public class AssetBundleDownloader : MonoBehaviour
{
	#region Private Variables
	
	/// <summary>
	/// Set by Instance on first access and cleared by Dispose, so the next access after Dispose
	/// builds a fresh object.
	/// </summary>
	private static AssetBundleDownloader _instance;
	
	private static GameObject container			= null;			//	Asset downloader is persists in its own GameObject
	
	/// <summary>
	/// Static, so it survives Dispose and any new instance; it only gates Progress, and nothing
	/// here sets it back to false.
	/// </summary>
	private static bool init						= false;		//	Confirmation flag for initialization
	
	/// <summary>
	/// Filled by FetchRemoteBundlesInfo in content-list order: monster, GUI, background, then
	/// promo. Stage 1 filters a copy, so this list keeps every listed bundle.
	/// </summary>
	private List<BundleInfo> remoteBundlesInfo	= new List<BundleInfo>();
	
	private static string remoteBundlesURL 		= string.Empty;
	
	private bool isProcessComplete				= false;		//	Confirmation flag for process execution finish
	
	private string currentProcessTitle 			= string.Empty;
	
	private int toDownloadCount					= 0;			//	Number of bundles to be downloaded by this asset downloader
	
	private int downloadedCount					= 0;			//	Number of bundles actually downloaded
	
	/// <summary>
	/// Values 0, 1 and 2 select the stages in ExecuteProcess. Only a stage's successful end
	/// increments it, so after a failure the same stage runs again on the next Progress call.
	/// </summary>
	private int step							= 0;			//	Current downloading process step ID
	
	/// <summary>
	/// Maps an event name to its listeners in registration order. A name is added on its first
	/// AddEventListener and stays even when its list becomes empty.
	/// </summary>
	private Dictionary<string, List<Action<AssetBundleDownloaderEvent>>> eventTable
				= new Dictionary<string, List<Action<AssetBundleDownloaderEvent>>>();
	
	#endregion
	
	#region Public Properties
	
	/// <summary>
	/// AssetBundleDownloader is a singleton instance, access must be through this property
	/// </summary>
	public static AssetBundleDownloader Instance
	{
		get
		{
			if (_instance == null)
			{
				// The host object is hidden from the hierarchy and kept across scene loads, so the
				// downloader and its running coroutines outlive the scene that started them.
				container = new GameObject("__AssetBundleDownloader");
				
				container.hideFlags = HideFlags.HideInHierarchy;
				
				DontDestroyOnLoad(container);
				
				_instance = container.AddComponent<AssetBundleDownloader>();
			}
			
			return _instance;
		}
	}
	
	#endregion
	
	#region Public Methods
	
	public static void Dispose()
	{
		_instance = null;
		
		// Destroying the object also stops any running coroutine on it. The static init flag and
		// base URL are left as they are.
		DestroyImmediate(container);
	}
	
	/// <summary>
	/// Initializes remote/local paths and other required temp holders 
	/// </summary>
	public void Init()
	{
		GetURLS();
		
		// Resetting step and isProcessComplete makes the next Progress start again by fetching the
		// content list.
		step					= 0;
		
		isProcessComplete 		= false;

		currentProcessTitle		= string.Empty;
		
		init 					= true;		
	}
	
	/// <summary>
	/// Fetches remote bundles overview and downloads only the updated bundles.
	/// Caching of textures done internally.
	/// </summary>
	public void Progress()
	{
		// Without Init the base URL may still be empty and step may hold an old value, so nothing
		// is started.
		if (!init)
		{
			Debug.Log("[AssetBundleDownloader] Please call Init() first!");
			
			return;
		}
		
		// Each call starts a new coroutine that runs only the current stage, so repeat the call
		// after each stage's completion event.
		StartCoroutine(ExecuteProcess());
	}
	
	#endregion
	
	#region Coroutines
	
	/// <summary>
	/// Executes the downloading process
	/// </summary>
	IEnumerator ExecuteProcess()
	{
		// Once stage 2 has run, further calls do nothing until Init clears isProcessComplete.
		if (!isProcessComplete)
		{
			switch (step)
			{
				// Waits for the XML fetch, which increments step on success, then ends without
				// going on to stage 1.
				case 0: 
					yield return StartCoroutine(FetchRemoteBundlesInfo()); 
				yield break;
				
				case 1: 
					var bundlesBuffer = new List<BundleInfo>(remoteBundlesInfo);
				
					FilterUncachedBundles(bundlesBuffer);
				
					toDownloadCount 	= bundlesBuffer.Count;
					downloadedCount 	= 0;
				
					yield return StartCoroutine(DownloadAndCacheBundles(bundlesBuffer)); 
				yield break;
				
				// Stage 2 leaves the switch and runs the completion steps below; any other step
				// value does nothing.
				case 2: break;
				
				default: yield break;
			}
			
			isProcessComplete 	= true;
			
			currentProcessTitle = "All bundles up-to-date!";
			
			// Started as a separate coroutine and not awaited, so STATE_ALL_COMPLETED fires before
			// the promo image update finishes.
			StartCoroutine(PromoImageManager.Instance.UpdatePromoImage());
			
			InvokeEvent(AssetBundleDownloaderEvent.STATE_ALL_COMPLETED, new AssetBundleDownloaderEvent());
		}
	}
	
	#endregion
	
	#region Private Methods
	
	private void GetURLS()
	{
		// Fixed base path; the content-list and bundle names are appended to it.
		remoteBundlesURL = "https://bundles.example/bundle/android/v4.5/";
	}
	
	private void FilterUncachedBundles(List<BundleInfo> remoteBundles)
	{
		// Walks backward so RemoveAt does not shift entries that are still to be checked.
		for (int i = remoteBundles.Count - 1; i >= 0; i--)
		{
			// A bundle is dropped only when that exact version is in Unity's cache and it is not
			// the name left as the active download. SetActiveDownload runs before each download
			// and is cleared only after a successful load, so a name still marked active was not
			// finished and is fetched again.
			if (Caching.IsVersionCached(Uri.EscapeUriString(remoteBundlesURL + remoteBundles[i].name), remoteBundles[i].version) 
				&& remoteBundles[i].name != AssetBundleVersionController.Instance.GetActiveDownload())
			{
				remoteBundles.RemoveAt(i);
			}
			else
			{
				// Local info is recorded for each bundle kept for download, and recorded again
				// once it is cached.
				AssetBundleVersionController.Instance.UpdateLocalBundleInfo(remoteBundles[i]);				
			}
		}
	}
	
	IEnumerator DownloadAndCacheBundles(List<BundleInfo> remoteBundles)
	{
		#region Local Variables
		
		int count		= 0;
		
		string remoteURL = string.Empty;
		
		float timeoutDuration = AssetConstants.ConnectionTimeoutDuration;
		
		// One event object is shared by every event of this run, so listeners see its fields
		// change and should copy any values they keep.
		AssetBundleDownloaderEvent eventData = new AssetBundleDownloaderEvent();
		
		eventData.bundlesToDownload	= remoteBundles.Count;
		
		#endregion
		
		InvokeEvent(AssetBundleDownloaderEvent.STATE_DOWNLOAD_START, eventData);
		
		while (count < remoteBundles.Count)
		{		
			// The timeout clock restarts whenever progress rises, so it measures a stall, not
			// total time. Example: with a 10 second duration and progress stuck at 0.4 from time
			// 3, the loop gives up at time 13. The clock is reset for each bundle.
			float lastProgressTime = Time.time;
			float lastProgress = 0.0f;
			bool timedOut 	= false;
		
			AssetBundleVersionController.Instance.SetActiveDownload(remoteBundles[count]);
		
			currentProcessTitle = "Downloading and caching bundle:" + "\n" + remoteBundles[count].name;
		
			using(WWW www = WWW.LoadFromCacheOrDownload(Uri.EscapeUriString(remoteBundlesURL + remoteBundles[count].name + "?dl=1"), 
														remoteBundles[count].version, remoteBundles[count].crc))
			{
				while(!www.isDone)
				{
					// A progress value of 1 does not count as movement and does not restart the
					// clock.
					if (www.progress < 1.0f && www.progress > lastProgress)
					{
						lastProgress = www.progress; 
						lastProgressTime = Time.time; // progressed! update timeout check value
					}
					
					if (Time.time >= lastProgressTime + timeoutDuration) 
					{
						timedOut = true;
						break;
					}
			
					// After the frame yield, a progress event is sent only when progress differs
					// from the last reported value, so a stall does not send one event per frame.
					yield return null;
			
					if (!Mathf.Approximately(www.progress, eventData.progress))
					{
						eventData.progress = www.progress;
				
						InvokeEvent(AssetBundleDownloaderEvent.STATE_DOWNLOAD_PROGRESSED, eventData);
					}
				}
		
				// On failure the using block disposes the request and step stays at 1.
				if (timedOut || !string.IsNullOrEmpty(www.error))
				{
					eventData.error = timedOut ? "Connection timed out" : www.error;
				
					// StopAllCoroutines also ends ExecuteProcess. The step is left unchanged, so
					// calling Progress() again retries from the same stage. It comes before the
					// event, so a retry that a listener starts is not stopped with it.
					StopAllCoroutines();
				
					InvokeEvent(AssetBundleDownloaderEvent.STATE_PROCESS_FAILURE, eventData);
				
					yield break;
				}
			
				//	prevent the cache-corrupted bug on Android ! 
			
				AssetBundle bundle 	= www.assetBundle;
			
				// Reading assetBundle loads the cached file. A null result is reported as a
				// corrupted file, and the name stays marked as the active download, so the next
				// filter pass fetches it again.
				if (bundle != null)
				{
					// Unload(true) releases the bundle and everything loaded from it; only the
					// cache entry is needed, and it remains for later loads.
					bundle.Unload(true);
				
					AssetBundleVersionController.Instance.ClearActiveDownload();
				
					AssetBundleVersionController.Instance.UpdateLocalBundleInfo(remoteBundles[count]);
				}
				else
				{
					eventData.error = "Corrupted file";
					
					StopAllCoroutines();
				
					InvokeEvent(AssetBundleDownloaderEvent.STATE_PROCESS_FAILURE, eventData);
				
					yield break;
				}
			}
		
			// Counted only after a bundle loads successfully, so bundlesDownloaded reaches
			// bundlesToDownload only when every bundle succeeds.
			downloadedCount++;
		
			eventData.bundlesDownloaded = downloadedCount;
		
			InvokeEvent(AssetBundleDownloaderEvent.STATE_DOWNLOAD_PROGRESSED, eventData);
		
			count++;
		}
		
		// Reached only if every bundle succeeded, because each failure path ends the coroutine
		// first. An empty list comes straight here and sends only the start and completed events.
		step++;
		
		InvokeEvent(AssetBundleDownloaderEvent.STATE_DOWNLOAD_COMPLETED, eventData);
	}
	
	IEnumerator FetchRemoteBundlesInfo()
	{
		currentProcessTitle = "Downloading latest content info...";
		
		XmlDocument contentUpdateXML 	= new XmlDocument();
		
		// A null resolver stops the parser from fetching external resources such as referenced
		// DTDs.
		contentUpdateXML.XmlResolver	= null;
		
		InvokeEvent(AssetBundleDownloaderEvent.STATE_FETCHING_CONTENT_INFO_START, new AssetBundleDownloaderEvent());
		
		// Unlike the bundle downloads, this timeout counts from the start of the request, not from
		// the last progress.
		float startTime = Time.time;
		
		bool timedOut = false;
		
		float timeoutDuration = AssetConstants.ConnectionTimeoutDuration;
		
		//	download the content update xml file using WWW
		
		using(WWW www = new WWW(remoteBundlesURL + AssetConstants.ContentUpdateFileName + "?dl=1"))
		{
			while(!www.isDone)
			{			
				if (Time.time >= startTime + timeoutDuration) 
				{
					timedOut = true;
					break;
				}
			
				yield return null;
			}
		
			if (timedOut || !string.IsNullOrEmpty(www.error))
			{
				StopAllCoroutines();
				
				InvokeEvent(AssetBundleDownloaderEvent.STATE_PROCESS_FAILURE,
								new AssetBundleDownloaderEvent() { error = timedOut ? "Connection timed out" : www.error }
							);
				
				yield break;
			}
			
			//	xml parsed using XmlDocument
			
			contentUpdateXML.LoadXml(www.text);
		}
		
		//	deserialize the retrieved monsters data
		
		XmlNode root = contentUpdateXML.FirstChild;
		
		//	cache monsters count
		
		AssetConstants.MonstersCount = int.Parse(root.SelectSingleNode("/AssetBundles/Textures/Monsters/Info").Attributes["monstersCount"].Value);
		
		//	get monster texture bundles
		
		XmlNodeList textureBundles = root.SelectSingleNode(string.Format("/AssetBundles/Textures/Monsters/Quality[@level='{0}']", AssetConstants.ImageQuality)).ChildNodes;

		// Each path starts with a slash, so it is evaluated from the document root whatever node
		// root is. Each child becomes a BundleInfo named from its text plus the bundle extension,
		// with its version and crc attributes. A missing node or attribute, or a non-numeric
		// value, throws and ends this coroutine with step unchanged and no failure event.
		foreach (XmlNode bundle in textureBundles)
		{
			remoteBundlesInfo.Add(
			     new BundleInfo(string.Format("{0}.{1}", bundle.InnerText, AssetConstants.BundleExtension), int.Parse(bundle.Attributes["version"].Value), uint.Parse(bundle.Attributes["crc"].Value))
			);					
		}
		
		//	get GUI texture bundles
		
		XmlNodeList GUIBundles = root.SelectSingleNode(string.Format("/AssetBundles/Textures/GUI/Quality[@level='{0}']", AssetConstants.ImageQuality)).ChildNodes;

		foreach (XmlNode bundle in GUIBundles)
		{
			remoteBundlesInfo.Add(
			     new BundleInfo(string.Format("{0}.{1}", bundle.InnerText, AssetConstants.BundleExtension), int.Parse(bundle.Attributes["version"].Value), uint.Parse(bundle.Attributes["crc"].Value))
			);					
		}
		
		//	get BG texture bundles
		
		XmlNodeList BGBundles = root.SelectNodes(string.Format("/AssetBundles/Textures/Backgrounds/Bundle", AssetConstants.ImageQuality));
		
		// Background bundles are not grouped by quality level, so every Bundle node is taken.
		foreach (XmlNode bundle in BGBundles)
		{
			remoteBundlesInfo.Add(
			     new BundleInfo(string.Format("{0}.{1}", bundle.InnerText, AssetConstants.BundleExtension), int.Parse(bundle.Attributes["version"].Value), uint.Parse(bundle.Attributes["crc"].Value))
			);					
		}
		
		//	get promo image texture bundles
		
		XmlNodeList promoBundles = root.SelectSingleNode(string.Format("/AssetBundles/Textures/Promo/Quality[@level='{0}']", AssetConstants.ImageQuality)).ChildNodes;
		
		foreach (XmlNode bundle in promoBundles)
		{
			remoteBundlesInfo.Add(
			     new BundleInfo(string.Format("{0}.{1}", bundle.InnerText, AssetConstants.BundleExtension), int.Parse(bundle.Attributes["version"].Value), uint.Parse(bundle.Attributes["crc"].Value))
			);					
		}
		
		// Incremented only after the whole list has parsed, so the next Progress call runs the
		// download stage.
		step++;
		
		InvokeEvent(AssetBundleDownloaderEvent.STATE_FETCHING_CONTENT_INFO_COMPLETED, new AssetBundleDownloaderEvent());
	}
	
	private void InvokeEvent(string eventName, AssetBundleDownloaderEvent eventData)
	{
		// Finds the name by scanning the entries; a name with no listeners does nothing. Listeners
		// run in registration order and all receive the same eventData object.
		foreach(KeyValuePair<string, List<Action<AssetBundleDownloaderEvent>>> entry in eventTable)
		{
			if (entry.Key == eventName)
			{
				if (entry.Value.Count > 0)
				{
					for(int i = 0; i < entry.Value.Count; i++)
					{
						entry.Value[i](eventData);
					}
				}
				
				break;
			}
		}
	}
	
	#endregion
	
	#region Public EventHandling Methods
	
	/// <summary>
	/// Registers a callback once per name, so adding the same delegate again is ignored. Delegates
	/// compare equal when they share method and target.
	/// </summary>
	public void AddEventListener(string eventName, Action<AssetBundleDownloaderEvent> callBackFunction)
	{
		if (!eventTable.ContainsKey(eventName))
			eventTable.Add(eventName, new List<Action<AssetBundleDownloaderEvent>>());
		
		if (!eventTable[eventName].Contains(callBackFunction))
			eventTable[eventName].Add(callBackFunction);
	}
	
	/// <summary>
	/// Removing an unknown name or callback does nothing.
	/// </summary>
	public void RemoveEventListener(string eventName, Action<AssetBundleDownloaderEvent> callBackFunction)
	{
		if (eventTable.ContainsKey(eventName) && eventTable[eventName].Contains(callBackFunction)) 
		{
			eventTable[eventName].Remove(callBackFunction);
		}
	}
	
	#endregion
}

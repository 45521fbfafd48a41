/*
 * Keeps a persisted record of which asset bundle versions and CRCs are on the device, and which
 * bundle download is in progress. A lazily created singleton loads the three values from ES2
 * storage on first access and holds them in memory. Every change writes the affected value
 * straight back. RequiresUpdate compares a remote BundleInfo against this record to decide whether
 * that bundle must be fetched again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class AssetBundleVersionController : MonoBehaviour
{
	private static AssetBundleVersionController _instance;
	
	/// <summary>
	/// Each storage key is this string followed by one of the three tag strings below, so the
	/// versions, CRCs and active name are kept under separate keys.
	/// </summary>
	private string bundleInfoFileName = "content-info.sts?tag=";
	private string bundleInfoVersionTag = "bundle-info-version";
	private string bundleInfoCrcTag = "bundle-info-crc";
	private string bundleActiveTag = "bundle-active";
	
	/// <summary>
	/// Both maps are keyed by bundle name. They are replaced wholesale by LoadLocalBundlesInfo, so
	/// they always reflect the last saved state.
	/// </summary>
	private Dictionary<string, int> localBundlesVersion = new Dictionary<string, int>();
	private Dictionary<string, uint> localBundlesCrc = new Dictionary<string, uint>();
	private string activeBundle = string.Empty;

	/// <summary>
	/// The first access creates a hidden GameObject that survives scene loads, attaches the
	/// component and loads the stored data. Later accesses return the same instance.
	/// </summary>
	public static AssetBundleVersionController Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject newInstance = new GameObject("__AssetBundleVersionController");
				newInstance.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(newInstance);
				_instance = newInstance.AddComponent<AssetBundleVersionController>();
				
				_instance.LoadLocalBundlesInfo();
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Stores the name immediately, so a download that was interrupted can still be identified
	/// after a restart.
	/// </summary>
	public void SetActiveDownload(BundleInfo bundleInfo)
	{
		this.activeBundle = bundleInfo.name;
		ES2.Save(this.activeBundle, bundleInfoFileName + bundleActiveTag);
	}
	
	public string GetActiveDownload()
	{
		return this.activeBundle;
	}
	
	public void ClearActiveDownload()
	{
		this.activeBundle = string.Empty;
		ES2.Save(this.activeBundle, bundleInfoFileName + bundleActiveTag);
	}
	
	/// <summary>
	/// Forgets both the version and the CRC of the bundle, so RequiresUpdate will report it as
	/// needing a download.
	/// </summary>
	public void ResetLocalBundleInfo(BundleInfo bundleInfo)
	{
		localBundlesVersion.Remove(bundleInfo.name);
		localBundlesCrc.Remove(bundleInfo.name);
		
		ES2.Save(localBundlesVersion, bundleInfoFileName + bundleInfoVersionTag);
		ES2.Save(localBundlesCrc, bundleInfoFileName + bundleInfoCrcTag);
	}
	
	public void UpdateLocalBundleInfo(BundleInfo bundleInfo)
	{
		if(localBundlesVersion.ContainsKey(bundleInfo.name))
		{
			localBundlesVersion[bundleInfo.name] = bundleInfo.version;
		}
		else
		{
			localBundlesVersion.Add(bundleInfo.name, bundleInfo.version);
		}
		
		if(localBundlesCrc.ContainsKey(bundleInfo.name))
		{
			localBundlesCrc[bundleInfo.name] = bundleInfo.crc;
		}
		else
		{
			localBundlesCrc.Add(bundleInfo.name, bundleInfo.crc);
		}
		
		ES2.Save(localBundlesVersion, bundleInfoFileName + bundleInfoVersionTag);
		ES2.Save(localBundlesCrc, bundleInfoFileName + bundleInfoCrcTag);
	}
	
	/// <summary>
	/// Applies the same insert-or-overwrite as the single-bundle overload, but writes to storage
	/// once after the whole list instead of once per bundle.
	/// </summary>
	public void UpdateLocalBundleInfo(List<BundleInfo> bundles)
	{
		foreach(BundleInfo bundle in bundles)
		{
			if(localBundlesVersion.ContainsKey(bundle.name))
			{
				localBundlesVersion[bundle.name] = bundle.version;
			}
			else
			{
				localBundlesVersion.Add(bundle.name, bundle.version);
			}
			
			if(localBundlesCrc.ContainsKey(bundle.name))
			{
				localBundlesCrc[bundle.name] = bundle.crc;
			}
			else
			{
				localBundlesCrc.Add(bundle.name, bundle.crc);
			}
		}
		
		ES2.Save(localBundlesVersion, bundleInfoFileName + bundleInfoVersionTag);
		ES2.Save(localBundlesCrc, bundleInfoFileName + bundleInfoCrcTag);
	}
	
	/// <summary>
	/// An unknown bundle reports version 1 rather than 0.
	/// </summary>
	public int GetVersionForBundle(string bundleName)
	{
		if(localBundlesVersion.ContainsKey(bundleName))
			return localBundlesVersion[bundleName];
		else
			return 1;
	}
	
	public uint GetCrcForBundle(string bundleName)
	{
		if(localBundlesCrc.ContainsKey(bundleName))
			return localBundlesCrc[bundleName];
		else
			return 0;
	}
	
	/// <summary>
	/// A bundle with no local record always needs an update. Otherwise an update is needed if the
	/// remote version is newer or the CRC differs. For example, with local version 3 and CRC 100, a
	/// remote bundle with version 3 and CRC 101 returns true, while one with version 2 and CRC 100
	/// returns false.
	/// </summary>
	public bool RequiresUpdate(BundleInfo remoteBundle)
	{
		if(!localBundlesVersion.ContainsKey(remoteBundle.name) || !localBundlesCrc.ContainsKey(remoteBundle.name))
			return true;
			
		return (localBundlesVersion[remoteBundle.name] < remoteBundle.version) ||
				localBundlesCrc[remoteBundle.name] != remoteBundle.crc;
	}
	
	public void LoadLocalBundlesInfo()
	{
		// Missing keys are first written with the current in-memory defaults (empty maps, empty
		// string), so the loads below always find a value, including on first run.
		if(!ES2.Exists(bundleInfoFileName + bundleInfoVersionTag))
		{
			ES2.Save(localBundlesVersion, bundleInfoFileName + bundleInfoVersionTag);
		}
		if(!ES2.Exists(bundleInfoFileName + bundleInfoCrcTag))
		{
			ES2.Save(localBundlesCrc, bundleInfoFileName + bundleInfoCrcTag);
		}
		if(!ES2.Exists(bundleInfoFileName + bundleActiveTag))
		{
			ES2.Save(activeBundle, bundleInfoFileName + bundleActiveTag);
		}
		
		localBundlesVersion = ES2.LoadDictionary<string, int>(bundleInfoFileName + bundleInfoVersionTag);
		localBundlesCrc = ES2.LoadDictionary<string, uint>(bundleInfoFileName + bundleInfoCrcTag);
		activeBundle = ES2.Load<string>(bundleInfoFileName + bundleActiveTag);
	}
}

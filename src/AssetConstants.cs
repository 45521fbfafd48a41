/*
 * Holds fixed settings for bundle downloading: retry limit, timeouts, server paths and name
 * formats for bundle and texture files. It also maps the current image quality to a
 * pixels-per-unit value and exposes a native network-status call.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public static class AssetConstants
{
	public const int MaxReconnectionAttempts = 5;
	public const float ConnectionTimeoutDuration_WIFI = 30.0f;
	public const float ConnectionTimeoutDuration_MOBILE = 60.0f;
	
	public const string BundleExtension = "unity3d";

	public const string RemoteBundleDirectory = "bundle/android/v4.5/";
	public const string LocalBundleDirectory = "Resources/";
	public const string ContentUpdateFileName = "content-update.xml";
	public const string ServerURL = "https://content.example/";
	
	public const int MonsterBundleSize= 5;
	public const int BGBundleSize = 2;

	/// <summary>
	/// {1:D2} zero-pads the index to two digits, so index 3 becomes "03". The last placeholder
	/// takes the extension.
	/// </summary>
	public const string MonsterBundleNameFormat = "___{0}-monsterTexture-bundle-{1:D2}___.{2}";
	public const string MonsterTextureNameFormat = "texture_char_{0}_{1}{2}";
	public const string GUIBundleNameFormat = "___{0}-GUITexture-bundle___.{1}";
	public const string BGBundleNameFormat = "___BGTexture-bundle-{0}-{1:D2}___.{2}";
	public static int MonstersCount;
	
	public static string ImageQuality = "@4";
	
	public static int PixelToUnits(MonsterImageType imageType)
	{
		if(ImageQuality == "@1")
		{
			return 25;
		}
		else if(ImageQuality == "@2")
		{
			return (imageType == MonsterImageType.Ball? 100 : 50);
		}
		else if(ImageQuality == "@4")
		{
			return 100;
		}
		return 100;
	}

	/// <summary>
	/// Resolved from the native plugin library named in the attribute.
	/// </summary>
	[DllImport ("BS_NetworkStatus")]
	public static extern int GetNetworkConnectionStatus();
	
	/// <summary>
	/// Returns the WiFi duration regardless of connection type.
	/// </summary>
	public static float ConnectionTimeoutDuration
	{
		get  
		{
			return ConnectionTimeoutDuration_WIFI;
		}
	}

}

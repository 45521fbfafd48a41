/*
 * Holds app-wide values: reference screen sizes, server endpoints and path segments, localisation
 * keys for network error popups, summon costs, timers and thresholds. It also has two helpers that
 * build strings from these values. Members declared const are fixed at compile time. The static
 * fields can be changed at run time; for example, GetPurchaseId reads the current Language.
 */
using UnityEngine;

public static class Constants {
	
	public const string clientGameVersion = "1.1.6";
	
	public const float RelativeScreenWidth = 1536f;
	public const float RelativeScreenHeight = 2048f;
	public const float defaultScreenWidth = 1080f;
	public const float hdScreenRatio = 0.75f;
	public const float sdScreenRatio = 0.44f;
	public const float growthRate = 2.60127f;
	public const string serverUrl = "https://api.example/v1/";
	public const string friendRequestUrl = "friend_requests";
	public const string friendConfirmUrl = "friends";
	public const string rejectFriendRequestUrl = "reject_requests";
	public const string deleteFriendUrl = "delete_friends";

	public const string appKey = "YOUR_APP_KEY";
	public const string appSecret = "YOUR_APP_SECRET";

	public static string ImageQualitySuffix = "@4";
	public static string Language = "en";
	
	public static float allyColliderRadius = 0.4f;
	
	public static float rewardDisappearTime = 5f;
	
	/// <summary>
	/// -1 is the initial id of every new AllyBoxData, and the field initializer of IdAndAmountData
	/// also uses it, though that class's constructor then overwrites it.
	/// </summary>
	public static int defaultId = -1;

	/// <summary>
	/// Returns an empty prefix only when Language equals "en" exactly. Any other value, including
	/// "EN", returns "cn.".
	/// </summary>
	public static string GetPurchaseId() {
		if (Language == "en") {
			return string.Empty;
		}
		return "cn.";
	}
	
	/// <summary>
	/// Builds a query string that starts with '?' and carries appKey and appSecret as the app_key
	/// and app_secret parameters, appended as they stand.
	/// </summary>
	public static string GetKeysUrl() {
		return "?app_key="+appKey+"&app_secret="+appSecret;
	}

	public static float baseBendFactor = 1.5f;
	
	public static string summonDiamondImgSpriteName = "texture_icon_diamond";
	public static string summonFriendPointImgSpriteName = "texture_icon_unitNormal";
	public static int quantityPerSummonNormal = 100;
	public static int quantityPerSummonPremium = 5;
	public static int unitQuantityPerMultiSummonPremium = 10;

	public static int staminaCooldown = 180;

	public static int fusionRarityWarningThreshold = 3;

	// Network Error Popup
	public static string NetworkErrorDefaultTitleKey = "CONNECTION_ERROR_TITLE";
	public static string NetworkErrorDefaultDescriptionKey = "CONNECTION_ERROR_FEEDBACK";

	public static string NetworkErrorUpdateTitleKey = "CONNECTION_ERROR_TITLE_UPDATE";
	public static string NetworkErrorUpdateDescriptionKey = "CONNECTION_ERROR_FEEDBACK_UPDATE";

	// Universal Input Controller
	public static float showMonsterInfoOnPressDeltaTime = 0.5f;

	public static string storeUrl = "market://details?id=net.galnetix.bravestriker";

	public static string facebookAppPageUrl = "fb://profile/000000000000000";
	public static string facebookWebPageUrl = "www.facebook.com/ExamplePage";

	public static double totalMinutesToUpdateStaticData = 60.0;

	public static float rewardDropMapViewMonsterChancesThreshold = 0.333f;
	public static float rewardDropMapViewEvoItemChancesThreshold = 0.5f;

	public static float initialDelaySequentialEnemyAttack = 2.4f;
}

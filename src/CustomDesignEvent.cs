/// <summary>
/// Event ids for GA.API.Design.NewEvent, e.g. "Navigation:Map" or "Progress:Complete:0:1".
/// </summary>
public static class CustomDesignEvent
{
	/// <summary>
	/// Each id joins a category prefix and the enum member's name with colons.
	/// </summary>
	public static string GenerateNavigationEvent(NavigationType type)
	{
		return "Navigation:" + type.ToString();
	}

	public static string GenerateFeatureUsageEvent(FeatureUsageType type)
	{
		return "FeatureUsage:" + type.ToString();
	}

	public static string GenerateGachaEvent(GachaType type)
	{
		return "Gacha:" + type.ToString();
	}

	/// <summary>
	/// For an event battle, BattleManager passes the event id as areaId, so event progress takes
	/// this same form.
	/// </summary>
	public static string GenerateProgressEvent(ProgressType type, int areaId, int questId)
	{
		return "Progress:" + type.ToString() + ":" + areaId + ":" + questId;
	}

	/// <summary>
	/// Unlike CustomBusinessEvent.GeneratePurchaseEvent, this id carries the "Purchase:" prefix.
	/// </summary>
	public static string GeneratePurchaseEvent(PurchaseCategory category, int quantity)
	{
		return "Purchase:" + category.ToString() + ":" + quantity;
	}
}

/// <summary>
/// Event ids and currency for GA.API.Business.NewEvent.
/// </summary>
public static class CustomBusinessEvent
{
	public static string GeneratePurchaseEvent(PurchaseCategory category, int quantity)
	{
		return category.ToString() + ":" + quantity;
	}

	public static string GetCurrency()
	{
		return "USD";
	}
}

/// <summary>
/// A helper's player id as NetworkManager.UpdateHelperUsed sends it: {"id":"12"}.
/// </summary>
public class HelperId
{
	public string id;

	public HelperId(string id)
	{
		this.id = id;
	}
}

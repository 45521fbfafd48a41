/// <summary>
/// FusionSuccessLabelHandler.Show picks one label per value; any other value shows none.
/// </summary>
public enum FusionSuccessType
{
	Normal,
	Big,
	Super
}

/// <summary>
/// Two dialog box styles: a normal box or an exclamation box.
/// </summary>
public enum DialogBoxType
{
	Normal,
	Exclamation
}

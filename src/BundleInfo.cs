/// <summary>
/// Read-only record of a bundle's name, version and CRC, all fixed by the only constructor, with no
/// setters.
/// </summary>
public class BundleInfo
{
	private uint _crc;
	private string _name = string.Empty;
	private int _version = 1;

	public BundleInfo(string name, int version, uint crc)
	{
		_name   = name;
		_version = version;
		_crc    = crc;
	}

	public string name
	{
		get
		{
			return _name;
		}
	}
	public int version
	{
		get
		{
			return _version;
		}
	}
	public uint crc
	{
		get
		{
			return _crc;
		}
	}

}

// Names are read back as strings: the data's element and the pooled effect names (ItemPoolManager).
public enum Elements
{
	None,
	Fire,
	Water,
	Plant,
	Light,
	Darkness,
	Normal,
	Neutral
}

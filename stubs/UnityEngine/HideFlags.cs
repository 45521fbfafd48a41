// Stand-in for Unity's HideFlags (the values src sets on Object.hideFlags).
namespace UnityEngine
{
	[System.Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideAndDontSave = 13
	}
}

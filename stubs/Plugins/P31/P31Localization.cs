// Stand-in for the namespace P31.Localization.Internal, which MonsterBoxManager.cs imports and never uses.
namespace P31.Localization.Internal
{
	public static class Placeholder { }
}

// Stand-in for Unity's TextMesh: holds its text; nothing is drawn.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
	}
}

// Stand-in for Unity's Sprite: a rectangle of a blank texture with its pivot and pixels-per-unit, for bounds.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Bounds spriteBounds;

		Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
			var centre = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
			return new Sprite { spriteBounds = new Bounds(centre, size) };
		}

		public Bounds bounds { get { return spriteBounds; } }
	}
}

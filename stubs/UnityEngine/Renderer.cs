// Stand-in for Unity's Renderer, SpriteRenderer, LineRenderer and Material: they hold what the game sets;
// nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material instance;

		public bool enabled = true;

		// Unity gives each renderer its own material on first use.
		public Material material
		{
			get
			{
				if (instance == null)
					instance = new Material();
				return instance;
			}
			set { instance = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		public void SetVertexCount(int count)
		{
		}

		public void SetPosition(int index, Vector3 position)
		{
		}
	}

	public class Material : Object
	{
		internal Material()
		{
		}

		public Color color = Color.white;
		public Vector2 mainTextureOffset;
	}
}

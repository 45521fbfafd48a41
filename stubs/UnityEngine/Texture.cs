// Stand-in for Unity's Texture and Texture2D: blank textures that only know their size.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int pixelWidth, pixelHeight;

		public int width { get { return pixelWidth; } }

		public int height { get { return pixelHeight; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			pixelWidth = width;
			pixelHeight = height;
		}
	}
}

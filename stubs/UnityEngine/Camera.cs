// Stand-in for Unity's Camera: an orthographic view centred on its transform; the point conversions are a
// plain linear mapping between screen pixels, viewport 0..1 and world units. No rendering.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float nearClipPlane = 0.3f;
		public bool isOrthoGraphic = true;

		// The camera tagged MainCamera in the scene, else the first active camera, else null.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera camera in Object.FindObjectsOfType<Camera>())
				{
					if (!camera.enabled || !camera.gameObject.activeInHierarchy)
						continue;
					if (camera.CompareTag("MainCamera"))
						return camera;
					if (first == null)
						first = camera;
				}
				return first;
			}
		}

		// Half the view's height in world units (Unity's default orthographic size).
		const float HalfHeight = 5f;

		static float HalfWidth { get { return HalfHeight * Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (position.x * 2f - 1f) * HalfWidth, centre.y + (position.y * 2f - 1f) * HalfHeight, centre.z + position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 centre = transform.position;
			return new Vector3(((position.x - centre.x) / HalfWidth + 1f) / 2f, ((position.y - centre.y) / HalfHeight + 1f) / 2f, position.z - centre.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}
	}
}

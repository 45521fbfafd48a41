// Stand-in for Unity's physics types (Collider, BoxCollider, SphereCollider, Rigidbody, Rigidbody2D, ForceMode,
// Collision, ContactPoint, RaycastHit, Physics, LayerMask): they hold their values; nothing is simulated.
// Contacts are delivered by whoever drives the run, by SendMessage("OnCollisionEnter", new Collision(...)).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public enum ForceMode
	{
		VelocityChange = 2
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;

		// Only VelocityChange has a meaning without a simulation: it adds to the velocity at once.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.VelocityChange)
				velocity = velocity + force;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	public class Collision
	{
		// A collision with the given object touching at one point (built by the code that drives a run).
		public Collision(GameObject gameObject, Vector3 point)
		{
			this.gameObject = gameObject;
			contacts = new[] { new ContactPoint { point = point } };
		}

		public GameObject gameObject { get; private set; }

		public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }

		public ContactPoint[] contacts { get; private set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }

		public Vector3 normal { get; internal set; }

		public float distance { get; internal set; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Nothing is ever hit: there is no physics scene.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public struct LayerMask
	{
		int mask;

		public static implicit operator int(LayerMask mask)
		{
			return mask.mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			return new LayerMask { mask = intVal };
		}

		// The layers the game's scenes use, by the numbers a project's layer table would give them.
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "Player": return 8;
				case "PlayerPenetrate": return 9;
				default: return -1;
			}
		}
	}
}

// Stand-in for Unity's ParticleSystem: keeps its loop flag; plays, emits and draws nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool loop = true;

		public void Play(bool withChildren)
		{
		}

		public void Stop()
		{
		}

		public void Stop(bool withChildren)
		{
		}

		public void Clear()
		{
		}

		public void Clear(bool withChildren)
		{
		}

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
		}
	}
}

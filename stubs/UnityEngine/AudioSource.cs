// Stand-in for Unity's AudioSource and AudioClip: holds the settings the game sets; plays no sound.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public bool loop { get; set; }

		public bool mute { get; set; }

		public float pitch { get; set; } = 1f;

		public float volume { get; set; } = 1f;

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	public sealed class AudioClip : Object
	{
	}
}

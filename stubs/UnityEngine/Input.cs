// Stand-in for Unity's Input and Touch: the host sets one frame's touch (also the mouse, button 0) through
// Input.SetFrame, which EngineHost calls at the start of each frame.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; internal set; }
	}

	public static class Input
	{
		static Touch[] frameTouches = new Touch[0];
		static bool held, down, up;
		static Vector3 mouse;

		// One frame's input: a touch at the given screen position, or none. The mouse button 0 is held while a
		// touch is given, goes down on the first such frame and up on the first frame without one.
		internal static void SetFrame(Vector2? touch)
		{
			bool wasHeld = held;
			held = touch.HasValue;
			down = held && !wasHeld;
			up = !held && wasHeld;
			if (touch.HasValue)
			{
				mouse = new Vector3(touch.Value.x, touch.Value.y, 0f);
				frameTouches = new[] { new Touch { position = touch.Value } };
			}
			else
			{
				frameTouches = new Touch[0];
			}
		}

		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }

		public static int touchCount { get { return frameTouches.Length; } }

		public static Touch GetTouch(int index)
		{
			return frameTouches[index];
		}

		public static Vector3 mousePosition { get { return mouse; } }

		public static bool GetMouseButton(int button)
		{
			return button == 0 && held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}
	}
}

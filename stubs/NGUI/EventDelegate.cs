// Stand-in for NGUI's EventDelegate: a callback kept in a list (a button's onClick, a tween's onFinished, ...) and
// run by the widget, as the inspector wired them. Serializable as NGUI's is, so a cloned button calls its clone.
using System.Collections.Generic;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback callback) { this.callback = callback; }

	// Adds the callback unless the list already holds it.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate del in list)
		{
			if (del.callback == callback) return del;
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	// Runs each callback whose target still exists (a destroyed MonoBehaviour is skipped).
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del.callback == null) continue;
			UnityEngine.Object target = del.callback.Target as UnityEngine.Object;
			if (del.callback.Target is UnityEngine.Object && target == null) continue;
			del.callback();
		}
	}
}

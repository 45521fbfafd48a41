// Stand-in for Unity's immediate-mode GUI and GUILayout: nothing is drawn; a button returns true when the host
// has queued a click on its label (GUI.QueueClick), once per queued click; a click no button of the next OnGUI pass
// takes is dropped; labels match as one line (line breaks and runs of spaces count as one space). A label's text
// goes to the log, as the game's Debug lines do, once each time the text at its place changes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static readonly List<string> queuedClicks = new List<string>();
		static readonly Dictionary<Rect, string> labels = new Dictionary<Rect, string>();

		public static bool enabled = true;

		// A button drawn with this label (by GUI or GUILayout) in the next OnGUI pass reports a click.
		internal static void QueueClick(string label)
		{
			queuedClicks.Add(OneLine(label));
		}

		internal static void ClearClicks()
		{
			queuedClicks.Clear();
		}

		internal static bool TakeClick(string label)
		{
			return enabled && queuedClicks.Remove(OneLine(label));
		}

		static string OneLine(string label)
		{
			return string.Join(" ", label.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
		}

		public static bool Button(Rect position, string text)
		{
			return TakeClick(text);
		}

		public static bool RepeatButton(Rect position, string text)
		{
			return TakeClick(text);
		}

		public static void Label(Rect position, string text)
		{
			string shown;
			labels.TryGetValue(position, out shown);
			if ((shown ?? "") == (text ?? ""))
				return;
			labels[position] = text;
			EngineHost.Write("[GUI] " + text);
		}
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.TakeClick(text);
		}

		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static void Space(float pixels)
		{
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}
	}
}

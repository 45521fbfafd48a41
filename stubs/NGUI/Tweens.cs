// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenColor): a played tween jumps to its end on its next
// Update, then raises onFinished (with UITweener.current set) and disables itself.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool playing;

	public void PlayForward()
	{
		playing = true;
		enabled = true;
	}

	public void ResetToBeginning() { Sample(false); }

	protected abstract void Sample(bool atEnd);

	void Update()
	{
		if (!playing) return;
		playing = false;
		Sample(true);
		UITweener before = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = before;
		enabled = false;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(bool atEnd) { transform.localPosition = atEnd ? to : from; }

	/// <summary>
	/// Here a duration of zero or less still waits for the next Update, whereas NGUI's Begin moves
	/// to pos at once and disables the tween.
	/// </summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = go.GetComponent<TweenPosition>();
		if (tween == null) tween = go.AddComponent<TweenPosition>();
		tween.from = go.transform.localPosition;
		tween.to = pos;
		tween.duration = duration;
		tween.PlayForward();
		return tween;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Sample(bool atEnd)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.color = atEnd ? to : from;
	}
}

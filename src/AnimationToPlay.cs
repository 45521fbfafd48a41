/*
 * Serializable pair of an animation trigger name and an animation name.
 */
using UnityEngine;
using System;

[Serializable]
public class AnimationToPlay {

	public string triggerName;

	public string animationName;

}

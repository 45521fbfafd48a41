/*
 * Plays a per-element pick animation forward, and plays the same clip backward to undo it; Revert
 * reuses the element remembered by the last Activate call.
 */
using UnityEngine;

public class MagicCircleAnimHandler : MonoBehaviour {
    private MagicCircleElement _activeElement;

    public void Activate (MagicCircleElement element) {
        _activeElement = element;

        string animName = "anim_magicCirclePick" + _activeElement.ToString();

        animation[animName].normalizedTime = 0f;
        if (animation[animName].speed < 0f)
            animation[animName].speed *= -1f;  // Speed must be +ve

        animation.Play(animName);
    }

    /// <summary>
    /// Starting at normalized time 1 with a negative speed runs the clip from its end back to its
    /// start.
    /// </summary>
    public void Revert () {
        string animName = "anim_magicCirclePick" + _activeElement.ToString();

        animation[animName].normalizedTime = 1f;
        if (animation[animName].speed > 0f)
            animation[animName].speed *= -1f;  // Speed must be -ve, so reverses

        animation.Play(animName);
    }
}

/*
 * Plays a positive or negative click through SoundManager when OnClick runs; it does nothing if no
 * SoundManager exists or the type is neither of the two.
 */
using UnityEngine;

public class UISoundPlayer : MonoBehaviour {

    [SerializeField] private UISoundType type;

    public void OnClick() {
        if (SoundManager.Instance == null) { return; }

        if (type == UISoundType.Positive) {
            SoundManager.Instance.Play(SFX.UIButtonClickPositive);
        } else if (type == UISoundType.Negative) {
            SoundManager.Instance.Play(SFX.UIButtonClickNegative);
        }
    }
}

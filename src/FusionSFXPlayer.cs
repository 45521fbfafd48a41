/*
 * Wraps three fusion sound effects in parameterless methods that each play one through
 * SoundManager.
 */
using UnityEngine;

public class FusionSFXPlayer : MonoBehaviour {

    public void PlaySlotShineSound () {
        SoundManager.Instance.Play(SFX.FusionSlotShine);
    }

    public void PlayResultShineSound() {
        SoundManager.Instance.Play(SFX.FusionResultShine);
    }

    public void PlayMergeSound() {
        SoundManager.Instance.Play(SFX.FusionEvoMerge);
    }
}

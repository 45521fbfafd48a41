/*
 * Plays one fixed SoundManager effect per public method: merge, catch and throw.
 */
using UnityEngine;

public class SummonSFXPlayer : MonoBehaviour 
{
    public void PlayMergeSound()
    {
        SoundManager.Instance.Play(SFX.FusionEvoMerge);
    }

    public void PlayCatchSound()
    {
        SoundManager.Instance.Play(SFX.GachaAnimCatch);
    }

    public void PlayThrowSound()
    {
        SoundManager.Instance.Play(SFX.GachaAnimThrow);
    }
}

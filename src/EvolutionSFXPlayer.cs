/*
 * Three public methods, each of which plays one evolution sound through SoundManager's shared
 * instance.
 */
using UnityEngine;

public class EvolutionSFXPlayer : MonoBehaviour {

    public void PlayMergeSound()
    {
        SoundManager.Instance.Play(SFX.FusionEvoMerge); 
    }

    public void PlayWhiteOutSound()
    {
        SoundManager.Instance.Play(SFX.EvoWhiteOut); 
    }

    public void PlayResultSound()
    {
        SoundManager.Instance.Play(SFX.EvoResult);
    }
}

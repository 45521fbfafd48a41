/*
 * Provides mute and slow-motion controls. Each mute or unmute call writes its flag to
 * LocalSaveManager when that instance exists and applies it to every channel of that kind, while
 * the IsMuted properties read the saved flags back.
 */
using UnityEngine;

public partial class SoundManager {

    public bool IsMutedBGM {
        get {
            //LocalSaveManager never null
            return LocalSaveManager.Instance.IsMutedBGM;
        }
    }

    public bool IsMutedSFX {
        get {
            //LocalSaveManager never null
            return LocalSaveManager.Instance.IsMutedSFX;
        }
    }

    public void MuteBGM() {
        if (LocalSaveManager.Instance != null)
            LocalSaveManager.Instance.IsMutedBGM = true;

        // Iterates the channels built in Start; if this is called before Start, the lists are
        // empty and only the saved flag changes.
        foreach (AudioSource audio in __BGMChannels) {
            audio.mute = true;
        }
    }

    public void UnMuteBGM() {
        if (LocalSaveManager.Instance != null)
            LocalSaveManager.Instance.IsMutedBGM = false;

        foreach (AudioSource audio in __BGMChannels) {
            audio.mute = false;
        }
    }

    public void MuteSFX() {
        //LocalSaveManager.Instance should never be null at this point
        if (LocalSaveManager.Instance != null)
            LocalSaveManager.Instance.IsMutedSFX = true;

        foreach (AudioSource audio in __SFXChannels) {
            audio.mute = true;
        }
    }

    public void UnMuteSFX() {
        if (LocalSaveManager.Instance != null)
            LocalSaveManager.Instance.IsMutedSFX = false;

        foreach (AudioSource audio in __SFXChannels) {
            audio.mute = false;
        }
    }


    /// <summary>
    /// Sets pitch on SFX channels only, leaving BGM untouched; an AudioSource pitch of 0.5 plays at
    /// half speed and one octave lower.
    /// </summary>
    public void SlowMo(float amount) {
        foreach (AudioSource audio in __SFXChannels) {
            audio.pitch = amount;
        }
    }

}

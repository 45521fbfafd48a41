/*
 * Plays sounds through the channel pools set up in SoundManager. Each request fetches a clip from
 * SoundArchive, takes the next BGM or SFX channel in rotation, and either plays it at once or
 * hands it to a coroutine that delays, cuts off, fades or crossfades it. BGM playback records the
 * active track so that asking for it again is ignored. The suppress pair lowers the current BGM
 * channel toward SurpressedVolume and raises it back toward defaultBGMVolume, frame by frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///  Partial class of the SoundManager, contains the core functionalities.
/// </summary>
public partial class SoundManager {

    /// <summary>
    /// stops / fades out the current bgm
    /// </summary>
    public void FadeOutCurrentBGM() {
        // Fades whichever BGM channel is current; _activeBGM is not cleared, so a later Play of
        // the same BGM is still refused.
        StartCoroutine(DoFadeOut(GetCurrentBGMChannel()));
    }
    /// <summary>
    /// Overload method for direct playing
    /// </summary>
    /// <param name="bgm"></param>
    /// <param name="isLooping"></param>
    /// <param name="crossfade"></param>
    public void Play(BGM bgm, bool isLooping = true, bool crossfade = true) {

        // _initBGM guards the first call, when _activeBGM still holds the enum's default value and
        // would otherwise block playing that value.
        if (_initBGM && bgm == _activeBGM) {
            Debug.Log("[SoundManager] Attempted to play an already active BGM!");
            return;
        }

        AudioClip tempClip = SoundArchive.Instance.GetClip(bgm);
        // A null clip from a missing key leaves the channels and the active BGM record unchanged.
        if (tempClip) {
            AudioSource fromAudio = GetCurrentBGMChannel();
            // With two BGM channels the next channel is always the other one, so the old track
            // fades out on one while the new one fades in on the other.
            AudioSource toAudio = GetNextBGMChannel();

            toAudio.clip = tempClip;
            toAudio.loop = isLooping;

            if (crossfade) {
                StartCoroutine(CrossFadeFromTo(fromAudio, toAudio));
            } else {
                StartCoroutine(DoFadeIn(toAudio));
            }
            _activeBGM = bgm; //update current BGM
            _initBGM = true; // have we initialized our bgm yet
        }
    }

    public void Play(SFX sfx) {
        AudioClip tempClip = SoundArchive.Instance.GetClip(sfx);
        if (tempClip) {
            // SFX channels rotate round-robin; once more sounds are in flight than there are
            // channels, the oldest channel's clip is replaced and restarted.
            AudioSource audio = GetNextSFXChannel();

            audio.clip = tempClip;
            audio.loop = false;
            audio.Play();
        }
    }

    public void PlayWithDelay(SFX sfx, float delay) {
        AudioClip tempClip = SoundArchive.Instance.GetClip(sfx);
        if (tempClip) {
            AudioSource audio = GetNextSFXChannel();

            audio.clip = tempClip;
            audio.loop = false;
            StartCoroutine(PlayWithDelay(audio, delay));
        }
    }

    public void PlayForDuration(SFX sfx, float duration) {
        AudioClip tempClip = SoundArchive.Instance.GetClip(sfx);
        if (tempClip) {
            AudioSource audio = GetNextSFXChannel();

            audio.clip = tempClip;
            // Looping keeps a clip shorter than duration repeating until PlayWithCutOff stops it;
            // for example, a 0.4 s clip given 2 s plays five times.
            audio.loop = true;
            StartCoroutine(PlayWithCutOff(audio, duration));
        }
    }

    private IEnumerator PlayWithDelay(AudioSource clip, float delay) {
        yield return new WaitForSeconds(delay);
        clip.Play();
    }

    private IEnumerator PlayWithCutOff(AudioSource clip, float duration) {
        clip.Play();
        yield return new WaitForSeconds(duration);
        clip.Stop();
    }

    public void SuppressBGM() {
        // suppress the BGM during SFX playback
        StartCoroutine(SuppressVolume(GetCurrentBGMChannel()));
    }

    public void UnsuppressBGM() {
        // restore the BGM after SFX playback
        StartCoroutine(UnsuppressVolume(GetCurrentBGMChannel()));
    }

    private IEnumerator SuppressVolume(AudioSource clip) {
        // With the serialized defaults, SurpressedVolume equals defaultBGMVolume (both 0.5), so a
        // channel at default volume leaves this loop at once.
        while (clip.volume > SurpressedVolume) {
            VolumeDown(clip);
            yield return null;
        }
    }

    private IEnumerator UnsuppressVolume(AudioSource clip) {
        // Stops once the volume reaches defaultBGMVolume; the last VolumeUp step can overshoot it
        // slightly.
        while (clip.volume < defaultBGMVolume) {
            VolumeUp(clip);
            yield return null;
        }
    }
}

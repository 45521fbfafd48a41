/*
 * A singleton that persists across scenes and owns the audio channels. Awake keeps the first
 * instance across scene loads, and Start builds a pool of NumSFXChannels SFX sources and two BGM
 * sources under child containers, then applies the saved mute flags. Two cursors pick channels
 * round-robin. The fade coroutines step volume each frame through VolumeUp and VolumeDown, which
 * keep fades between zero and defaultBGMVolume. The playback and settings methods in the other
 * partial files index the channel lists, so they depend on Start having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(SoundArchive))]
public partial class SoundManager : MonoBehaviour {

    public static SoundManager Instance { get; private set; }

    public bool AddAudioListener;

    [SerializeField] private int NumSFXChannels = 8;
    [SerializeField] private float defaultBGMVolume = 0.5f;

    [SerializeField] private float SurpressedVolume = 0.5f;
    /// <summary>
    /// Volume change per second during fades; at 0.5, a fade from 0.5 down to 0 takes about one
    /// second.
    /// </summary>
    [SerializeField] private float CrossFadeSpeed = 0.5f;

    /// <summary>
    /// Both cursors start at 0, and GetNext increments before indexing, so the first GetNext call
    /// returns channel 1, not channel 0.
    /// </summary>
    private int __currentSFXCh;
    private int __currentBGMCh;

    private List<AudioSource> __SFXChannels = new List<AudioSource>();
    private List<AudioSource> __BGMChannels = new List<AudioSource>();

    private GameObject container_sfx;
    private GameObject container_bgm;

    private BGM _activeBGM;
    private bool _initBGM;

    #region BUILTIN FUNCTIONS
    void Awake() {
        if (Instance != null) {
            // Unlike SoundArchive, a duplicate here destroys its whole GameObject, including that
            // object's SoundArchive component.
            Destroy(gameObject);
            return;
        }

        Instance = this;

        DontDestroyOnLoad(gameObject);
    }

    void Start() {
        container_sfx = new GameObject("SFX Channels");
        container_sfx.transform.parent = transform;

        container_bgm = new GameObject("BGM Channels");
        container_bgm.transform.parent = transform;

        for (int i = 0; i < NumSFXChannels; i++) {
            GameObject go = new GameObject("[SFX] Ch" + i.ToString("D2"));
            go.transform.parent = container_sfx.transform;
            __SFXChannels.Add(go.AddComponent<AudioSource>());
            // SFX channels start at volume 0.75, independent of defaultBGMVolume.
            __SFXChannels[__SFXChannels.Count - 1].volume = 0.75f;
        }

        // Exactly two BGM channels are created; GetNextBGMChannel's wrap at 2 and the crossfade's
        // use of the other channel both depend on this count.
        for (int i = 0; i < 2; i++) {
            GameObject go = new GameObject("[BGM] Ch" + i.ToString("D2"));
            go.transform.parent = container_bgm.transform;
            __BGMChannels.Add(go.AddComponent<AudioSource>());
            __BGMChannels[__BGMChannels.Count - 1].volume = defaultBGMVolume;
            __BGMChannels[i].loop = true;
        }

        UpdateMuteStatuses();
    }
    #endregion

    // This method will take care of all necessary mute setting updates based on the saved data
    // Called during start, from the SoundManager.
    void UpdateMuteStatuses() {
        // Only muting is applied here: new channels start unmuted, so a false flag needs no call.
        if (LocalSaveManager.Instance.IsMutedBGM)
            MuteBGM();

        if (LocalSaveManager.Instance.IsMutedSFX)
            MuteSFX();
    }

    private AudioSource GetNextSFXChannel() {
        __currentSFXCh++;
        // Wraps at NumSFXChannels; for example, with 8 channels the cursor goes 1 through 7, then
        // back to 0.
        if (__currentSFXCh >= NumSFXChannels) {
            __currentSFXCh = 0;
        }
        return __SFXChannels[__currentSFXCh];
    }

    private AudioSource GetCurrentSFXChannel() { return __SFXChannels[__currentSFXCh]; }

    private AudioSource GetNextBGMChannel() {
        __currentBGMCh++;
        if (__currentBGMCh >= 2) {
            __currentBGMCh = 0;
        }
        return __BGMChannels[__currentBGMCh];
    }
    private AudioSource GetCurrentBGMChannel() { return __BGMChannels[__currentBGMCh]; }

    #region COROUTINES
    IEnumerator CrossFadeFromTo(AudioSource fromAudio, AudioSource toAudio) {
        toAudio.volume = 0f;
        toAudio.Play();
        // Both volumes change at the same rate, so if fromAudio starts at defaultBGMVolume,
        // toAudio reaches about that level just as fromAudio hits zero; if fromAudio starts lower,
        // for example while suppressed, the loop ends early and toAudio stays quieter.
        while (fromAudio.volume > 0f) {
            VolumeDown(fromAudio);
            VolumeUp(toAudio);
            yield return null;
        }
        fromAudio.Stop(); // bugs when done in while loop
    }

    IEnumerator DoFadeOut(AudioSource audio) {
        // AudioSource clamps volume to the range 0 to 1, so the last step settles at exactly 0 and
        // the loop can end.
        while (audio.volume > 0f) {
            VolumeDown(audio);
            yield return null;
        }
        audio.Stop(); // bugs when done in while loop
    }

    IEnumerator DoFadeIn(AudioSource audio) {
        audio.Play();
        // The fade starts from the channel's current volume rather than from zero; after a full
        // fade-out that is 0.
        while (audio.volume < defaultBGMVolume) {
            VolumeUp(audio);
            yield return null;
        }
    }

    void VolumeUp(AudioSource audio) {
        if (audio.volume < defaultBGMVolume) {
            // For example, at 0.49 with a 0.033 s frame, the step adds about 0.0165 and lands near
            // 0.507, just over the default.
            audio.volume += CrossFadeSpeed * Time.deltaTime;
        }
    }

    void VolumeDown(AudioSource audio) {
        if (audio.volume > 0f) {
            audio.volume += (-CrossFadeSpeed) * Time.deltaTime;
        }
    }
    #endregion
}

/*
 * Maps BGM and SFX enum values to audio clips. Awake copies the parallel key and value lists,
 * which are filled through serialization, into two dictionaries, and each GetClip overload looks
 * up a clip by its enum value's name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundArchive : MonoBehaviour {

    public static SoundArchive Instance { get; private set; }

    /// <summary>
    /// Keys are enum member names as produced by ToString, so a key in the list must match the
    /// spelling of the BGM or SFX value exactly.
    /// </summary>
    private Dictionary<string, AudioClip> __BGMDict = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> __SFXDict = new Dictionary<string, AudioClip>();

    [HideInInspector]
    public List<string> __BGMKeys = new List<string>();
    [HideInInspector]
    public List<AudioClip> __BGMValues = new List<AudioClip>();
    [HideInInspector]
    public List<string> __SFXKeys = new List<string>();
    [HideInInspector]
    public List<AudioClip> __SFXValues = new List<AudioClip>();

    void Awake() {
        // A second instance removes only this component, not its GameObject, and the first
        // instance's dictionaries stay in use.
        if (Instance != null) {
            Destroy(this);
            return;
        }

        Instance = this;

        // Keys and values are paired by index; Dictionary.Add throws on a duplicate key, and a
        // values list shorter than its keys list throws an index error.
        for (int i = 0; i < __BGMKeys.Count; i++) {
            __BGMDict.Add(__BGMKeys[i], __BGMValues[i]);
        }
        for (int i = 0; i < __SFXKeys.Count; i++) {
            __SFXDict.Add(__SFXKeys[i], __SFXValues[i]);
        }
    }

    public AudioClip GetClip(BGM bgm) {
        AudioClip tempClip;
        // On a missing key TryGetValue leaves tempClip null, so callers get null and must check it
        // before use.
        if (!__BGMDict.TryGetValue(bgm.ToString(), out tempClip)) {
            Debug.Log("[SoundArchive] BGM Key does not exist!");
        }

        return tempClip;
    }

    public AudioClip GetClip(SFX sfx) {
        AudioClip tempClip;
        if (!__SFXDict.TryGetValue(sfx.ToString(), out tempClip)) {
            Debug.Log("[SoundArchive] SFX Key does not exist!");
        }

        return tempClip;
    }
}

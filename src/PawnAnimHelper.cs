/*
 * Plays the pawn's float, attack and hit clips on the legacy Animation component, skipping any
 * clip whose name is left empty, and plays the teleport sound on request.
 */
using UnityEngine;

public class PawnAnimHelper : MonoBehaviour {
    [SerializeField]
    string floatAnim;
    [SerializeField]
    string attackAnim;
    [SerializeField]
    string hitAnim;

    public void DoFloat() {
        if(!string.IsNullOrEmpty(floatAnim)) {
            animation.Play(floatAnim);
        }
    }

    public void DoAttack() {
        if(!string.IsNullOrEmpty(attackAnim)) {
            animation.Play(attackAnim);
        }
    }

    public void DoHit() {
        if(!string.IsNullOrEmpty(hitAnim)) {
            // StopSameLayer lets a hit cut off whatever clip is playing on its layer.
            animation.Play(hitAnim, PlayMode.StopSameLayer);
        }
    }

    public void PlayTargetSFX(){
        SoundManager.Instance.Play(SFX.Teleport);

    }
}

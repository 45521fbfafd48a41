/*
 * A ShieldPawn whose Break plays the normal break effect, deactivates the shield and plays the
 * break sound.
 */
using UnityEngine;

public class NeutralShieldPawn : ShieldPawn {
    public override void Break() {
        ItemPoolManager.Instance.UseNormalShieldBreakEffect(transform.position);
        gameObject.SetActive(false);
        SoundManager.Instance.Play(SFX.ShieldBreak);
    }
}

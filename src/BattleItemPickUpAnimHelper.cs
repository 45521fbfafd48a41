using UnityEngine;

/// <summary>
/// Plays the pickup's named clips. An empty name skips the call.
/// </summary>
public class BattleItemPickUpAnimHelper : MonoBehaviour {

	[SerializeField]
	private Animation anim;

	[SerializeField]
	private string appearAnim;

	[SerializeField]
	private string transformUpAnim;

	public void DoAppear() {
		if (!string.IsNullOrEmpty(appearAnim)) {
			anim.Play(appearAnim);
		}
	}

	public void DoTransformUp() {
		if (!string.IsNullOrEmpty(transformUpAnim)) {
			anim.Play(transformUpAnim, PlayMode.StopSameLayer);
		}
	}
}

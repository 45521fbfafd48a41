/*
 * Handles the fusion base slot. Presses on an empty slot do nothing. Holding longer than
 * Constants.showMonsterInfoOnPressDeltaTime opens the monster info, and a shorter tap removes the
 * base monster.
 */
using UnityEngine;

public class FusionBaseDropContainer : FusionDropContainer {

	public override void OnDrop(GameObject go) {
		base.OnDrop (go);
	}

	public override void OnPress (bool isDown)
	{	
		if(boxId == Constants.defaultId) {
			return;
		}

		if (isDown) {
			downPressTimeStamp = RealTime.time;
		} else {
			if(RealTime.time - downPressTimeStamp > Constants.showMonsterInfoOnPressDeltaTime) {
				FusionManager.Instance.ShowMonsterInfo(boxId);
			} else {
				FusionManager.Instance.RemoveMonsterAtBase();
			}
			// Resets the stamp so the next press starts timing afresh.
			downPressTimeStamp = 0.0f;
		}
	}
}

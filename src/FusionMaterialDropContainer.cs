/*
 * One material slot: it clears its box id and frame whenever the manager fires clearAll. On a
 * filled slot a short press removes the material from the manager's totals, and a long press opens
 * the monster's info.
 */
using UnityEngine;

public class FusionMaterialDropContainer : FusionDropContainer {

    public int containerId;

    public override void OnDrop(GameObject go) {
        base.OnDrop(go);
	}

    /// <summary>
    /// Subscribes only while enabled, so a disabled slot is not reset by ClearAllMaterials.
    /// </summary>
    void OnEnable() {
        fusionManager.clearAll += Clear;
    }

    void OnDisable() {
        fusionManager.clearAll -= Clear;
    }

    public override void Clear() {
        boxId = Constants.defaultId;
        if (monsterUiTexture) {
            monsterUiTexture.mainTexture = emptyFrame;
        }
    }

	public virtual void OnClick() {
    }

    public override void OnPress(bool isDown) {
        Debug.Log("PRESS IS DOWN: " + isDown);
        if (boxId == Constants.defaultId) {
            return;
        }

        if (isDown) {
            downPressTimeStamp = RealTime.time;
        }
        else {
            // A hold longer than the threshold opens info and keeps the slot filled; a shorter
            // press removes the material before Clear resets boxId.
            if (RealTime.time - downPressTimeStamp > Constants.showMonsterInfoOnPressDeltaTime) {
                FusionManager.Instance.ShowMonsterInfo(boxId);
            }
            else {
                fusionManager.RemoveMonsterAsMaterial(containerId, boxId);
                Clear();
            }
            downPressTimeStamp = 0f;
        }
    }
}

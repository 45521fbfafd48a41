/*
 * A sell slot that accepts a dragged monster, queues it with the sell manager and shows its icon.
 * It subscribes to the manager's clear event while enabled, so a bulk clear empties it. A short
 * press on a filled slot unqueues the monster and empties the slot. A press held longer than the
 * configured threshold opens the monster's info instead.
 */
using UnityEngine;

public class SellDropContainer : MonoBehaviour {
    public int containerId;
    public Texture emptyFrame;
    public SellManager sellManager;
    public UITexture monsterUiTexture;

    /// <summary>
    /// Constants.defaultId marks the slot as empty.
    /// </summary>
    public int boxId = Constants.defaultId;
    private int droppedBoxId;
    private float downPressTimeStamp;

    void Start() {
        if (monsterUiTexture == null) {
            monsterUiTexture = GetComponent<UITexture>();
        }
    }

    void OnEnable() {
        sellManager.clearContainer += ClearContainer;
    }

    void OnDisable() {
        sellManager.clearContainer -= ClearContainer;
    }

    private void ClearContainer() {
        boxId = Constants.defaultId;
        monsterUiTexture.mainTexture = emptyFrame;
    }

    public void OnDrop(GameObject go) {
        // Only dropped objects that carry monster container data and report themselves draggable
        // are considered.
        if (go.GetComponent<MonsterDataForContainer>() == null) {
            return;
        }

        if (!go.GetComponent<MonsterDataForContainer>().IsDraggable) {
            return;
        }

        droppedBoxId = go.GetComponent<MonsterDataForContainer>().boxId;

        // A monster already queued is refused and the slot keeps its monster; an accepted one
        // replaces and unqueues the slot's earlier monster.
        if (sellManager.CanSellMonster(droppedBoxId)) {
            if (boxId != Constants.defaultId) {
                sellManager.RemoveSellMonster(boxId);
            }
            boxId = droppedBoxId;
            monsterUiTexture.mainTexture = AssetBundleManager.Instance.GetMonsterIcon(DBManager.Instance.GetMonsterIdFromBoxId(boxId));
        }

        // The group is refreshed even when the drop was refused.
        UIMonsterSelector.Instance.UpdateGroup();
    }
    
    public void OnPress(bool isDown) {
        // Presses on an empty slot do nothing.
        if(boxId == Constants.defaultId) {
            return;
        }

        if (isDown) {
            downPressTimeStamp = RealTime.time;
        } else {
            // Press length is measured with RealTime from press-down to release.
            if ((RealTime.time - downPressTimeStamp) > Constants.showMonsterInfoOnPressDeltaTime) {
                SellManager.Instance.ShowMonsterInfo(boxId);
            } else {
                sellManager.RemoveSellMonster(boxId);
                ClearContainer();
                UIMonsterSelector.Instance.UpdateGroup();
            }
            // The timestamp is cleared after each release.
            downPressTimeStamp = 0;
        }
    }
}

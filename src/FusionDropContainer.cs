/*
 * A fusion slot holding a box id, which is Constants.defaultId when empty, along with a slot type
 * and textures. OnDrop passes a dropped object on to FusionDropManager only if it has a draggable
 * MonsterDataForContainer. Clear resets the id and puts back the empty frame. OnPress does nothing
 * here, and subclasses such as the base slot override it.
 */
using UnityEngine;

public class FusionDropContainer : MonoBehaviour {
    public FusionManager fusionManager;
    public FusionDropType type = FusionDropType.Material;
    public int boxId = Constants.defaultId;
	public Texture emptyFrame;
	public UITexture monsterUiTexture;
	
	protected float downPressTimeStamp;

    private void Start() {
        // Falls back to a UITexture on the same GameObject when none is assigned. Clear and the
        // drop handling write into this texture.
        if(monsterUiTexture == null) {
			monsterUiTexture = GetComponent<UITexture>();
		}
    }

    //Call from UIDragDrop NGUI DropZone
    public virtual void OnDrop(GameObject go) {
        // Anything dropped without monster data, or marked not draggable, is ignored.
        if(go.GetComponent<MonsterDataForContainer>() == null) {
			return;
		}

        if(!go.GetComponent<MonsterDataForContainer>().IsDraggable) {
            return;
        }

        FusionDropManager.Instance.OnDrop(this, go);
    }

    //Clear the data and the UI in this container
	public virtual void Clear() {
		boxId = Constants.defaultId;
		monsterUiTexture.mainTexture = emptyFrame;
	}

    //Call from UIButton
    public virtual void OnPress(bool isDown) {
    }
}

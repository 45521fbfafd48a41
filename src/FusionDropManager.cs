using UnityEngine;
using System.Collections.Generic;

public class FusionDropManager : MonoBehaviour {
    public static FusionDropManager Instance { get; private set; }

    [SerializeField] protected FusionBaseDropContainer baseContainer;
    [SerializeField] protected List<FusionMaterialDropContainer> materialSlots;

    private void Awake () {
        // The last instance to wake becomes the shared Instance.
        Instance = this;
    }

    public virtual void OnDrop (FusionDropContainer container, GameObject go) {
        bool isFilled = FusionManager.Instance.IsBaseFilled();
        int droppedBoxId = go.GetComponent<MonsterDataForContainer>().boxId;

        //Needs to double check if the box id already used for fusion
        if (!FusionManager.Instance.CanUseMonsterForFusion(droppedBoxId)) {
            return;
        }

        if (container.type == FusionDropType.Material) {
            // Until a base is set, a drop on a material slot fills the base slot instead.
            if(!isFilled) {
                UpdateBox(go, baseContainer);
            } else {
                //Update the Box Id used for material
                UpdateBox(go, container);
            }
        //Is base
        } else if (container.type == FusionDropType.Base) {
            // A filled base ignores new drops; it must be removed first.
            if(!isFilled) {
                UpdateBox(go, container);
            }
        }
    }

    public virtual void RemoveMaterialAt (int containerId) {
		// Container IDs are 1-based: 1 maps to materialSlots[0], and out-of-range values are
		// ignored.
		if(containerId < 1 || containerId > materialSlots.Count) {
			return;
		}
        //Set the monster id of the specific container to the default, as well as the UI
		materialSlots[containerId - 1].Clear();
	}

    protected void UpdateBox (GameObject go, FusionDropContainer container) {
        //If the container already holds a monster in the material
        if (container.boxId != Constants.defaultId) {
            if(container.type == FusionDropType.Material) {
                FusionManager.Instance.RemoveMonsterAsMaterial((container as FusionMaterialDropContainer).containerId, container.boxId);
            }
        }

        // Copies the box ID and icon texture from the dragged object; the dragged object itself is
        // left untouched.
        container.boxId = go.GetComponent<MonsterDataForContainer>().boxId;
        container.monsterUiTexture.mainTexture = go.GetComponent<UITexture>().mainTexture;

        //Update the current monster data to the manager to use for furthing processing
        if (container.type == FusionDropType.Base) {
            FusionManager.Instance.SetMonsterAsBase(container.boxId);
        } else if (container.type == FusionDropType.Material) {
            FusionManager.Instance.SetMonsterAsMaterial((container as FusionMaterialDropContainer).containerId, container.boxId);
        }
    }
}

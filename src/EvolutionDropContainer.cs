/*
 * Acts as the drop slot for the monster being evolved. OnDrop reads the dropped object's box id,
 * asks evolutionManager whether that monster can evolve, and then either shows the monster's
 * texture or resets the slot. OnPress compares the press length to a threshold: a long press opens
 * the monster's info, and a short tap empties the slot and clears the manager. While enabled, the
 * slot listens to the manager's clearAll so that a started evolution also empties it.
 */
using UnityEngine;

public class EvolutionDropContainer : MonoBehaviour {

    public EvolutionManager evolutionManager;
    public UITexture monsterUiTexture;

    private float downPressTimeStamp = 0f;
    /// <summary>
    /// Box id of the monster in the slot; Constants.defaultId means the slot is empty.
    /// </summary>
    private int boxId = Constants.defaultId;

	// Use this for initialization
    void Start()
    {
        if (monsterUiTexture == null)
        {
            monsterUiTexture = this.GetComponent<UITexture>();
        }
    }

    void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so clearAll reaches only enabled slots and the
        // manager keeps no handler after this slot is disabled.
        evolutionManager.clearAll += Clear;
    }

    void OnDisable()
    {
        evolutionManager.clearAll -= Clear;
    }

    private void Clear()
    {
        boxId = Constants.defaultId;
    }
    
    public virtual void OnClick()
    {
    }

    public virtual void OnPress(bool isDown)
    {
        Debug.Log("PRESS IS DOWN: " + isDown);

        if (monsterUiTexture == null)
            return;

        if (isDown)
        {
            downPressTimeStamp = RealTime.time;
        }
        else
        {
            // For example, a press down at 2.0 and up at 2.5 gives 0.5, which is compared with the
            // threshold. A long press shows info for boxId even when it is still the default id,
            // while a short release empties the slot.
            if (RealTime.time - downPressTimeStamp > Constants.showMonsterInfoOnPressDeltaTime)
            {
                EvolutionManager.Instance.ShowMonsterInfo(boxId);
            }
            else
            {
                monsterUiTexture.mainTexture = null;
                boxId = Constants.defaultId;

                // This resets the manager's panels but does not raise clearAll.
                evolutionManager.Clear();
            }

            downPressTimeStamp = 0;
        }
    }

    public void OnDrop(GameObject go)
    {
        boxId = go.GetComponent<MonsterDataForContainer>().boxId;
        // Besides answering, the call sets up the evolution UI on success or clears the manager on
        // failure, so the slot and the manager change together.
        if (evolutionManager.CanUseMonsterForEvolution(boxId))
        {
            monsterUiTexture.mainTexture = go.GetComponent<UITexture>().mainTexture;
        }
        else
        {
            boxId = Constants.defaultId;
        }
    }
}

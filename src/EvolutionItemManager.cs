/*
 * Manages the evolution-item screen. Awake publishes the static Instance that the item buttons
 * call. Start sends a navigation analytics event and, while tutorial step 9 is not recorded, shows
 * tutorial dialog 4. Closing that dialog hides it and records step 9, so the dialog is skipped on
 * later visits. ShowTransmute opens the transmute panel only for items that can be made from
 * others. HideTransmute reverses that and refreshes every item's count.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvolutionItemManager : SceneOverlayManager 
{
    public static EvolutionItemManager Instance;

    public List<EvolutionItemInstance> evolutionItemInstances;
    public EvolutionTransmuteManager transmuteManager;
    public Gui_startTransition transitionEvoItem;
    [SerializeField]
    private TutorialDialogHelper dialogHelper;
    
    void Awake()
    {
        Instance = this;
    }

    protected override void Start()
    {
        GA.API.Design.NewEvent(CustomDesignEvent.GenerateNavigationEvent(NavigationType.EvolutionItems));

		if (!LocalSaveManager.Instance.tutorialCompleted.Contains(9))
		{
			QueueEvoItemsDialog();
		}
    }

    void QueueEvoItemsDialog()
    {
        // The callback runs HideEvoItemsDialog when the dialog closes. The helper object is
        // activated right after the dialog is set up.
        dialogHelper.ShowTutorialDialog(4, HideEvoItemsDialog);
		dialogHelper.gameObject.SetActive(true);
    }

    void HideEvoItemsDialog()
    {
        dialogHelper.gameObject.SetActive(false);
		// Recording step 9 here is what keeps Start from queueing the dialog again.
		LocalSaveManager.Instance.UpdateTutorialCompletion(9);
    }

    void UpdateEvolutionItemData()
    {
        for (int i = 0; i < evolutionItemInstances.Count; i++)
        {
            evolutionItemInstances[i].UpdateData();
        }
    }

    public void ShowTransmute(int id)
    {
        // For an item that cannot be made from other items, the click does nothing and no panel
        // opens.
        if (!DBManager.Instance.CanEvolutionItemBeTransmuteFromOther(id))
        {
            return;
        }

        // The panel is filled before the list transitions out and the panel is shown.
        transmuteManager.SetupTransmute(id);
        transitionEvoItem.TransitionExit();
        transmuteManager.gameObject.SetActive(true);
    }

    public void HideTransmute()
    {
        transitionEvoItem.StartTransition();
        transmuteManager.gameObject.SetActive(false);
        // Counts are refreshed on return, since a transmute changes owned amounts.
        UpdateEvolutionItemData();
    }
}

/*
 * The panel for making one evolution item out of others. SetupTransmute stores the id and enables
 * the button only when DBManager says a transmute is possible. It then shows the item's sprite,
 * name, owned count and description, and fills the material slots by index. Transmutate sends the
 * data built by DBManager. On success, player data is updated and the panel is rebuilt for the
 * same id so that the counts refresh. On failure, the error window is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvolutionTransmuteManager : MonoBehaviour {

    public UIButton transmuteButton;
    public UISprite transmuteSprite;
    public UILabel nameLabel;
    public UILabel amountLabel;
    public UILabel descriptionLabel;

    public List<UISprite> materialSprites;
    public List<UILabel> materialAmountRequiredLabel;
    public List<UILabel> materialTotalLabel;
    
    /// <summary>
    /// The id last passed to SetupTransmute; Transmutate and the success callback both reuse it.
    /// </summary>
    public int evolutionItemId;

    void TransmutateSuccess(string data)
    {
        DBManager.Instance.UpdatePlayerData(data);
        SetupTransmute(evolutionItemId);
    }

    void TransmutateFailed(string error)
    {
        LoadingTransitionHandler.Instance.ShowOkErrorWindow();
    }

    public void SetupTransmute(int id)
    {
        evolutionItemId = id;
        if (!DBManager.Instance.CanEvolutionItemBeTransmute(id))
        {
            transmuteButton.collider.enabled = false;
        }
        else
        {
            transmuteButton.collider.enabled = true;
        }
        
        // The colour follows the collider state chosen just above.
        transmuteButton.UpdateColor(transmuteButton.collider.enabled, true);

        EvolutionItemData parentData = DBManager.Instance.GetEvolutionItemData(id);

        transmuteSprite.spriteName = parentData.atlasSpriteName;
        nameLabel.text = parentData.name;
        amountLabel.text = DBManager.Instance.GetEvolutionItemAmount(id).ToString();
        descriptionLabel.text = parentData.description;

        // Slots beyond the item's material count are hidden; for example, 2 materials and 3 slots
        // hide slot 2. Both label lists need at least as many entries as materialSprites.
        for (int i = 0; i < materialSprites.Count; i++)
        {
			if (i >= parentData.transmuteMaterials.Count)
            {
                materialSprites[i].gameObject.SetActive(false);
            }
            else
            {
                materialSprites[i].gameObject.SetActive(true);
				EvolutionItemData data = DBManager.Instance.GetEvolutionItemData(parentData.transmuteMaterials[i].id);

                materialSprites[i].spriteName = data.atlasSpriteName;
                // The required amount gets a leading slash, for example /3, while the owned total
                // goes in its own label.
                materialAmountRequiredLabel[i].text = ("/" + parentData.transmuteMaterials[i].amount.ToString());
                materialTotalLabel[i].text = (DBManager.Instance.GetEvolutionItemAmount(parentData.transmuteMaterials[i].id).ToString());
            }
        }
    }

    public void Transmutate()
    {
        // The callbacks either refresh this panel from the new data or show the error window.
        StartCoroutine(NetworkManager.Instance.UpdatePlayerDataForEvolutionItems(DBManager.Instance.GetEvolutionItemTransmutated(evolutionItemId).Array,TransmutateSuccess,TransmutateFailed));
    }
}

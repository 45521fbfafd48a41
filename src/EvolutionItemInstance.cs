/*
 * A button for one evolution item. Its item id comes from the object's name, its item name is set
 * in Awake and its owned count is shown in Start and whenever UpdateData is called. A click asks
 * EvolutionItemManager to open the transmute view for this id.
 */
using UnityEngine;

public class EvolutionItemInstance : MonoBehaviour {

    public int evolutionItemId;
    public UILabel amountLabel;
    public UILabel nameLabel;

    void Awake()
    {
        // For example, an object named Gui_button_evoItem12 gives id 12; a name that leaves
        // non-digits makes Int32.Parse throw.
        evolutionItemId = System.Int32.Parse(name.Replace("Gui_button_evoItem", string.Empty));
        nameLabel.text = DBManager.Instance.GetEvolutionItemData(evolutionItemId).name;
    }

    void Start()
    {
        UpdateData();
    }

    public void OnClick()
    {
        Debug.Log("OnClick");
        EvolutionItemManager.Instance.ShowTransmute(evolutionItemId);
    }

    public void UpdateData()
    {
        amountLabel.text = (DBManager.Instance.GetEvolutionItemAmount(evolutionItemId).ToString());
    }
}

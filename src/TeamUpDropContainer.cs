/*
 * One drop target in a party, holding a monster box id, its icon and its health. Init fills it
 * from saved party data. OnDrop accepts a dragged monster only when its box id is not already in
 * this party, then has the slots manager rebuild the formation.
 */
using UnityEngine;

public class TeamUpDropContainer : MonoBehaviour
{
	public TeamUpSlotsManager slotsManager;
	public UITexture monsterIcon;
    public int health;
	private int droppedBoxId;
	public int boxId = Constants.defaultId;
	

    void Start()
    {
		
        if (monsterIcon == null)
        {
            monsterIcon = GetComponent<UITexture>();
        }
    }
	
	#region NGUIEvents
    public void OnDrop(GameObject go)
    {
		// The dragged object must carry a MonsterDataForContainer and a UITexture.
		droppedBoxId = go.GetComponent<MonsterDataForContainer>().boxId;
		if (slotsManager.CanAddToTeam(droppedBoxId))
		{
        	monsterIcon.mainTexture = go.GetComponent<UITexture>().mainTexture;
			boxId = droppedBoxId;
			health = DBManager.Instance.GetHealthFromBoxId(boxId);
			slotsManager.UpdateTeamUpFormation();
		}
    }

    public void Init(string texturePath, int boxId)
    {

        // Init can run before this component's Start, so the icon is looked up here as well.
        if (monsterIcon == null)
        {
            monsterIcon = GetComponent<UITexture>();
        }

        monsterIcon.mainTexture = AssetBundleManager.Instance.GetMonsterIcon(DBManager.Instance.GetMonsterIdFromBoxId(boxId));
        this.boxId = boxId;
        health = DBManager.Instance.GetHealthFromBoxId(this.boxId);
    }
	#endregion
}

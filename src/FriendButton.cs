/*
 * One row in the helper list. SetFriend fills in the name, two-digit level, relation and points,
 * and keeps the monster id and level that an icon press forwards. Pressing the row reports the
 * index parsed from the object name, which FriendHelperSelect sets as two digits.
 */
using UnityEngine;

public class FriendButton : MonoBehaviour
{
	public FriendHelperSelect friendHelperSelect;
	
    public UITexture textureIcon;
    public UILabel nameLabel, levelLabel, relationLabel, pointLabel;
    
    private int monsterId;
    private int monsterLevel;
    
    public void SetFriend ( string name, int level, bool isFriend, int monsterId, int monsterLevel )
    {
        this.monsterId = monsterId;
        this.monsterLevel = monsterLevel;
        
        nameLabel.text = name;
        levelLabel.text = Localization.Get("LEVEL_ABBREVIATE") + " " + level.ToString("D2");
        
        // Friends are labelled with 20 points and other helpers with 10; pointLabel may be
        // unassigned, so it is null-checked.
        if ( isFriend )
        {
            relationLabel.text = Localization.Get("MAIN_BOTTOM_FRIEND_TITLE");
            if ( pointLabel != null )
                pointLabel.text = "20 " + Localization.Get("GENERIC_POINTS");
        }
        else
        {
            relationLabel.text = Localization.Get("HELPER_ADVENTURER");
            if ( pointLabel != null )
                pointLabel.text = "10 " + Localization.Get("GENERIC_POINTS");
        }
        
        textureIcon.mainTexture = AssetBundleManager.Instance.GetMonsterIcon(monsterId);
    }
    
    public void FriendHelperSelected ()
    {
        friendHelperSelect.HelperSelected(int.Parse(gameObject.name));
    }
    
    public void MonsterIconPressed ()
    {
        friendHelperSelect.ShowMonsterInfo(monsterId, monsterLevel);
    }
}

/*
 * Shows one party member's skills, shot type, luck and level, each looked up in DBManager by box
 * id. UpdateSlot stores the id and health and then fills every label. ShowMonsterInfo forwards the
 * id to TeamUpManager.
 */
using UnityEngine;

public class TeamUpSlotInstance : MonoBehaviour
{
	#region Inspector variables
	public UITexture icon;
	public UISprite shotTypeIcon;
	public UISprite skillTypeIcon;
	public UILabel activeSkillNameLabel;
	public UILabel activeSkillCountdownLabel;
	public UILabel reactiveSkillNameLabel;
	public UILabel luckLabel;
	public UILabel levelLabel;
	#endregion

    public int health;
	public int boxId;
	
	private void SetupShotTypeIcon()
	{
		shotTypeIcon.spriteName = DBManager.Instance.GetShotTypeSpriteNameFromBoxId(boxId);
	}
	
	private void SetupSkillType()
	{
        activeSkillNameLabel.text = DBManager.Instance.GetActiveSkillNameFromBoxId(boxId);
        activeSkillCountdownLabel.text = DBManager.Instance.GetActiveSkillCountdownFromBoxId(boxId).ToString();
		skillTypeIcon.spriteName = DBManager.Instance.GetReactiveSpriteNameFromBoxId(boxId);
		reactiveSkillNameLabel.text = DBManager.Instance.GetReactiveSkillNameFromBoxId(boxId);
	}
	
	private void SetupSlot()
	{
		SetupSkillType();
		
		SetupShotTypeIcon();
		
		luckLabel.text = DBManager.Instance.GetTotalLuckFromBoxId(boxId).ToString();
		
		// Builds the localized abbreviation, a space, then the level.
		levelLabel.text = Localization.Get("LEVEL_ABBREVIATE") + " " + DBManager.Instance.GetMonsterLevel(boxId);
	}

    public void UpdateSlot(int boxId)
    {
        this.boxId = boxId;
        // Health is read only here, when the slot is updated.
        health = DBManager.Instance.GetHealthFromBoxId(this.boxId);
        SetupSlot();
    }

    public void ShowMonsterInfo()
    {
        TeamUpManager.Instance.ShowMonsterInfo(boxId);
    }
}

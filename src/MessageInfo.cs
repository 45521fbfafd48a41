/*
 * Fills the detail view of one message: its body, a reward line with either an item sprite or a
 * monster icon, and a lock toggle that disables the delete button for locked messages. SetupUi
 * must run first, because the lock and delete actions read the stored messageData. Deletion itself
 * is handed to MessageManager, which asks for confirmation.
 */
using UnityEngine;

public class MessageInfo : MonoBehaviour {
	public UILabel lockLabel;
	public UIButton deleteButton;
	public UILabel messageLabel;
	public UISprite itemImage;
	public UILabel itemLabel;
	public IconHelper monsterIconHelper;
	
	public Message messageData;
	public int index;
	
	void UpdateLockLabel()
	{
		if(LocalSaveManager.Instance.IsMessageLocked(messageData.id))
		{
			deleteButton.isEnabled = false;
			lockLabel.text = Localization.Get("GENERIC_LOCK");
		}
		else
		{
			deleteButton.isEnabled = true;
			lockLabel.text = Localization.Get("GENERIC_UNLOCK");
		}
	}
	
	/// <summary>
	/// Returns the reward line and, as a side effect, picks the visual. Item, gold, pal-point and
	/// diamond rewards use the item sprite, and monsters use the monster icon. With no reward, the
	/// sprite name is cleared and the monster icon is hidden.
	/// </summary>
	string GetReward()
	{
		if(messageData.has_reward == false)
		{
			itemImage.spriteName = null;
			monsterIconHelper.gameObject.SetActive(false);
			return string.Empty;
		}
		else
		{
			// Reward type is matched by exact string, as the claim matches it; any unmatched type
			// falls through to diamonds.
			if(messageData.reward_type == "EvolutionItem")
			{
				itemImage.enabled = true;
				monsterIconHelper.gameObject.SetActive(false);
				itemImage.spriteName = DBManager.Instance.GetEvolutionItemData(messageData.reward_id).atlasSpriteName;
				return DBManager.Instance.GetEvolutionItemData(messageData.reward_id).name + " x " + messageData.reward_amount.ToString();
			}
			else if(messageData.reward_type == "Gold")
			{
				itemImage.enabled = true;
				monsterIconHelper.gameObject.SetActive(false);
				itemImage.spriteName = "texture_icon_gold";
				return Localization.Get("REWARD_GOLD_GAINED") + " x " + messageData.reward_amount.ToString();
			}
			else if(messageData.reward_type == "FriendPoint")
			{
				itemImage.enabled = true;
				monsterIconHelper.gameObject.SetActive(false);
				itemImage.spriteName = "texture_icon_friend_point";
				return Localization.Get("GENERIC_PAL_POINTS") + " x "+ messageData.reward_amount.ToString();
			}
			else if(messageData.reward_type == "Monster")
			{
				monsterIconHelper.gameObject.SetActive(true);
				itemImage.enabled = false;
				monsterIconHelper.SetUiGeneric(messageData.reward_id);
				return DBManager.Instance.GetMonsterName(messageData.reward_id);				
			}
			else //DIAMONDS
			{
				itemImage.enabled = true;
				monsterIconHelper.gameObject.SetActive(false);
				itemImage.spriteName = Constants.summonDiamondImgSpriteName;
				return Localization.Get("GENERIC_MAGIC_STONE") + " x " + messageData.reward_amount.ToString();
			}
		}
	}
	
	public void SetupUi(Message messageData, int index)
	{
		this.index = index;
		this.messageData = messageData;
		// The body marks line breaks with the two characters backslash and n; they are turned into
		// real newlines here.
		messageLabel.text = messageData.body.Replace("\\n","\n");
		
		
		itemLabel.text = GetReward();
		
		UpdateLockLabel();
	}
	
	public void UpdateLockMessage()
	{
		// The saved lock state is changed first and then read back, so the label and delete button
		// follow what was stored.
		LocalSaveManager.Instance.UpdateMessageLocked(messageData.id);
		UpdateLockLabel();
	}
	
	public void DeleteMessage()
	{
		MessageManager.Instance.DeleteMessage(messageData.id);
	}
}

/*
 * Shows one mission's name and reward and lets the player claim it. SetupInfo loads the mission,
 * picks a reward layout by reward type and sets the accept button from the mission's state. A
 * claim runs a network update. On success the player data is replaced, MissionManager rebuilds its
 * list and then this screen is hidden. On failure the claim flag is cleared and input is restored.
 * The __isCollectingReward flag, shared by these steps, blocks a second claim while one is
 * running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class MissionInfoScreen : MonoBehaviour 
{
    public UISprite itemIconSprite;
    public IconHelper monsterIconHelper;
    public UILabel missionNameLabel;
    public UILabel missionRewardNameLabel;
    public UIButton acceptButton;
    
    /// <summary>
    /// Set by SetupInfo and read by every setup method and by AddReward, so SetupInfo must run
    /// first.
    /// </summary>
    private MissionData currentMissionData;
    private bool __isCollectingReward;

    private void SetupEvolutionInfo()
    {
        itemIconSprite.enabled = true;
        if(monsterIconHelper != null) monsterIconHelper.gameObject.SetActive(false);
        EvolutionItemData evoItem = DBManager.Instance.GetEvolutionItemData(currentMissionData.rewardId);
        itemIconSprite.spriteName = evoItem.atlasSpriteName;
        // D2 pads the amount to two digits, so 5 shows as "x05"; the friend point and gold layouts
        // below use " x " and no padding.
        missionRewardNameLabel.text = evoItem.name + " x" + currentMissionData.rewardAmount.ToString("D2");
        
    }

    private void SetupMagicStoneInfo()
    {
        itemIconSprite.enabled = true;
                
        if(monsterIconHelper != null) monsterIconHelper.gameObject.SetActive(false);
        itemIconSprite.spriteName = Constants.summonDiamondImgSpriteName;
        missionRewardNameLabel.text = Localization.Get("GENERIC_MAGIC_STONE") + " x" + currentMissionData.rewardAmount.ToString("D2");
        
    }

    private void SetupFriendPointInfo(){
        itemIconSprite.enabled = true;
                
        if(monsterIconHelper != null) monsterIconHelper.gameObject.SetActive(false);
        itemIconSprite.spriteName = "texture_icon_friend_point";
        missionRewardNameLabel.text = Localization.Get("GENERIC_PAL_POINTS") + " x " + currentMissionData.rewardAmount.ToString();
    }

    private void SetupGoldInfo(){
        itemIconSprite.enabled = true;
                
        if(monsterIconHelper != null) monsterIconHelper.gameObject.SetActive(false);
        itemIconSprite.spriteName = "texture_icon_gold";
        missionRewardNameLabel.text = Localization.Get("REWARD_GOLD_GAINED") + " x " + currentMissionData.rewardAmount.ToString();
    }

    private void SetupMonsterInfo()
    {
        // Monster rewards show the icon helper instead of the sprite, the reverse of the other
        // reward layouts.
        itemIconSprite.enabled = false;
        if(monsterIconHelper != null) monsterIconHelper.gameObject.SetActive(true);
        monsterIconHelper.SetUiGeneric(currentMissionData.rewardId);
        missionRewardNameLabel.text = DBManager.Instance.GetMonsterName(currentMissionData.rewardId);
    }
    
    public void SetupInfo(int missionId) 
    {
        // The mission is marked seen as soon as its info opens, whatever its state.
        LocalSaveManager.Instance.SaveSeenMission(missionId);
        currentMissionData = DBManager.Instance.GetMissionData(missionId);
        missionNameLabel.text = string.Format("{0}: {1}",Localization.Get("MAIN_BOTTOM_MISSION_TITLE"),currentMissionData.missionName);
        
        if(currentMissionData.rewardType == RewardType.Evolution) {
            SetupEvolutionInfo();
        } else if(currentMissionData.rewardType == RewardType.Gold) {
            SetupGoldInfo();
        }else if(currentMissionData.rewardType == RewardType.Monster) {
            SetupMonsterInfo();
        }else if(currentMissionData.rewardType == RewardType.FriendPoint){
            SetupFriendPointInfo();
        }else {
            // Any reward type not matched above, not only magic stones, falls to this layout.
            SetupMagicStoneInfo();
        }
        
        // Setup Accept Button
        if(DBManager.Instance.IsMissionActivated(currentMissionData.id))
        {
            // Activated and completed gives a pressable button; activated but not completed hides
            // it.
            if(DBManager.Instance.IsMissionCompleted(currentMissionData.id))
            {
                acceptButton.gameObject.SetActive(true);
                acceptButton.collider.enabled = true;
            }
            else
            {
                acceptButton.gameObject.SetActive(false);
            }
        }
        else if(DBManager.Instance.IsMissionClaimed(currentMissionData.id))
        {
            // A claimed mission keeps the button visible but with its collider off, so it cannot
            // be pressed again.
            acceptButton.gameObject.SetActive(true);
            acceptButton.collider.enabled = false;
        }
        else
        {
            // Neither activated nor claimed: the button is visible and pressable.
            acceptButton.gameObject.SetActive(true);
            acceptButton.collider.enabled = true;
        }
    }
    
    private void MissionUpdateSuccess(string data){
        DBManager.Instance.UpdatePlayerData(data);
        StartCoroutine(HideMissionInfo());
    }

    private void MissionUpdateFailed(string error){
        __isCollectingReward = false;
        SceneManager.Instance.EnableAllInput();
        
        LoadingTransitionHandler.Instance.ShowOkErrorWindow();
    }
    
    /// <summary>
    /// Input stays disabled until the claim ends: HideMissionInfo re-enables it on success,
    /// MissionUpdateFailed on failure.
    /// </summary>
    public virtual void AddReward()
    {
        // Ignores presses while a claim request is in flight.
        if(__isCollectingReward) return;
        
            SceneManager.Instance.DisableAllInput();
            
        __isCollectingReward = true;
        
        StartCoroutine(NetworkManager.Instance.UpdatePlayerDataForMissionClaimed(currentMissionData, MissionUpdateSuccess, MissionUpdateFailed));        
        
    }
    
    protected virtual IEnumerator HideMissionInfo(){
        
        // Stops further presses on this button while the list is rebuilt.
        acceptButton.collider.enabled = false;
        
        MissionManager.Instance.UpdateGrid();
        
        // Waiting a frame lets the buttons destroyed by UpdateGrid, which Unity removes at the end
        // of the frame, be gone before MissionManager repositions the grid.
        yield return null;   
        
        __isCollectingReward = false;             
        
        MissionManager.Instance.HideMissionInfo();
    }
}

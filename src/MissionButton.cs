/*
 * A mission list row that stores its mission id, shows the mission name and forwards clicks to
 * MissionManager.
 */
using UnityEngine;

public class MissionButton : MonoBehaviour {
	
	public int missionId;
	
	public UILabel missionNameLabel;
	public GameObject newGO;
	public GameObject redeemedGO;
	public GameObject clearGO;
	
	void SetMissionId(int missionId)
	{
		this.missionId = missionId;
	}
	
	public void SetupMissionActivated(int missionId)
	{
		SetMissionId(missionId);
		missionNameLabel.text = DBManager.Instance.GetMissionName(missionId);
		if (DBManager.Instance.IsMissionNew(missionId)) {
			newGO.SetActive(true);
		}
		else {
			newGO.SetActive(false);
		}
	}
	
	/// <summary>
	/// The redeemed and clear markers change only when isClaimed is true; otherwise they keep their
	/// current state.
	/// </summary>
	public void SetupMissionCompleted(int missionId, bool isClaimed = false)
	{
		SetMissionId(missionId);
		missionNameLabel.text = DBManager.Instance.GetMissionName(missionId);
		if(isClaimed)
		{
			redeemedGO.SetActive(true);
			clearGO.SetActive(false);
		}
	}
	
	public void ShowMissionInfo()
	{
		MissionManager.Instance.ShowMissionInfo(missionId);
		
		// Unity's object check skips rows whose newGO is unassigned or destroyed.
		if(newGO)
		{
			newGO.SetActive(false);
		}
	}
	
	
}

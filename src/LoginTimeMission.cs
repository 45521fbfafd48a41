/*
 * At Start, marks complete each configured mission whose day count has passed since the first load
 * time from local save, compared against the device's local clock.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


[System.Serializable]
public class MissionCompletedLoginTime
{
    public int daysTakenToComplete;
    public int missionComplete;
}

public class LoginTimeMission : MonoBehaviour {
    
    public List<MissionCompletedLoginTime> missionCompletedLoginTime;

    void Start()
    {
        DoLoginTimeCheck();
    }

    private void DoLoginTimeCheck()
    {
        DateTime formattedFirstLoadTime = DBManager.Instance.ParseFormattedTimeStamp(LocalSaveManager.Instance.GetFirstLoadTime()); 
       
        for (int i = 0; i < missionCompletedLoginTime.Count; i++)
        {
            // Example: for a 7-day mission and a first load recorded at noon, the mission counts
            // once the current time is past noon on the seventh day after.
            DateTime completionTime = formattedFirstLoadTime.AddDays(missionCompletedLoginTime[i].daysTakenToComplete);

            if(System.DateTime.Now.CompareTo(completionTime) > 0)
            {
                DBManager.Instance.AddCompletedMission(missionCompletedLoginTime[i].missionComplete);
            }
        }
    }
}

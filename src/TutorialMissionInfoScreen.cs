/*
 * Mission info screen whose hide step hands over to TutorialMissionManager.OnRewardClaimed.
 */
using UnityEngine;
using System.Collections;

public class TutorialMissionInfoScreen : MissionInfoScreen
{
	protected override IEnumerator HideMissionInfo()
	{
		(MissionManager.Instance as TutorialMissionManager).OnRewardClaimed();
		yield return null;
	}
}

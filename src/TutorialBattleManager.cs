using UnityEngine;
using System.Collections;

public class TutorialBattleManager : BattleManager 
{
    public GameObject showBattleTip;
    public GameObject showBossTips;
    public GameObject showWinTip;
    public GameObject showItemTip;

	[SerializeField] private TutorialBattleTipManager tipManager;
	
	private bool isWinTipDismissed;

	/// <summary>
	/// The tutorial flag is set before base.Awake so base setup already sees a tutorial battle.
	/// </summary>
	protected override void Awake()
	{
		__isTutorial = true;

		base.Awake();
	}

	protected override void SetBattleForCurrentRound()
	{
		SoundManager.Instance.PlayWithDelay(SFX.MonsterAppear, 0.5f);
		
		battleNumberLabel.text = (currentBattle + 1).ToString() + " / " + totalBattle.ToString();
		
		ItemPoolManager itemPoolManager = ItemPoolManager.Instance;
		
		// Spawns one pawn per monster in this battle, placed by each entry's "position" value on
		// the enemy grid.
		for(int battleCount = 0; battleCount < totalMonsterInBattle[currentBattle]; battleCount++)
		{
			itemPoolManager.UseEnemyPawn(stageData["battle_list"].Array[currentBattle].Obj["battles"].Array[battleCount].Obj, enemyGrid.GetPosition((int) stageData["battle_list"].Array[currentBattle].Obj["battles"].Array[battleCount].Obj["position"].Number));
		}


		// The first two battles wait for a tip; the round starts only when that tip is dismissed.
		// Later battles start at once.
		if (currentBattle == 0)
		{
			tipManager.ShowShootTip();
		}
		else if (currentBattle == 1)
		{
			tipManager.ShowPickUpTip();
		}
        else
        {
            StartCoroutine(StartRound());
        }
	}
	
    protected override IEnumerator StartRound()
    {
	    yield return new WaitForSeconds(1.0f);

	    // On the last battle the turn does not start here; BossTipsDismissed starts it after the
	    // boss tip.
	    if(IsLastBattle())
        {
            yield return new WaitForSeconds(1.0f);
            tipManager.ShowBossTip();
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
	        StartCoroutine(TurnManager.Instance.StartRound());
        }
        
    }

	public void BattleTipsDismissed()
	{
		StartCoroutine(StartRound());
	}
	
	/// <summary>
	/// The round starts first and an item is force-spawned so the pickup tip has something to pick
	/// up.
	/// </summary>
	public void PickUpTipsDismissed()
	{
		StartCoroutine(StartRound());
		
		BattleItemSpawnHelper.Instance.ForceSpawnItem();
	}

	public void BossTipsDismissed()
	{
		StartCoroutine(TurnManager.Instance.StartRound());
	}
	
	public void WinTipDismissed()
	{
		isWinTipDismissed = true;
	}

    public void ShowBattleTip()
    {
        showBattleTip.SetActive(true);
    }

    public void HideBattleTip()
    {
        StartCoroutine(StartRound());
    }

    public void ShowBossTips()
    {
        showBossTips.SetActive(true);

    }

    public void HideBossTips()
    {
    }

    public void ShowWinTip()
    {
        showWinTip.SetActive(true);
    }

    public void HideWinTip()
    {
        StartCoroutine(MoveToRewardScene());
    }

    /// <summary>
    /// Timing: 4 s wait, save, victory music, 1 s, victory banner, 2.5 s, then player data upload.
    /// </summary>
    protected override IEnumerator MoveToRewardScene()
	{
		yield return new WaitForSeconds(4.0f);
        SaveBattleData();
        SaveQuestRewardData();
        SoundManager.Instance.Play(BGM.Victory, false, true);
        yield return new WaitForSeconds(1.0f);
        victoryGO.SetActive(true);

		yield return new WaitForSeconds(2.5f);

        DoUpdateNetworkPlayerData();
		
	}

    public override IEnumerator GoToNextRound() 
	{
		// Read once before the waits so the warning, music and delays all agree.
		bool isBoss = IsBossFirstSpawn();
		
		wallAnim.WallUp();

		yield return new WaitForSeconds(0.5f);

		bgScroll.StartScroll();
		
		if(isBoss)
		{
            bossWarningSign.SetActive(true);
			SoundManager.Instance.Play(SFX.BossWarning);
		}

		// Boss rounds scroll for bossWarningShowTime instead of 1.5 s and settle 2 s instead of
		// 0.5 s.
		yield return new WaitForSeconds( isBoss? bossWarningShowTime : 1.5f);
		
		bgScroll.StopScroll();
		
		if(isBoss)
		{
            SoundManager.Instance.Play(BGM.BattleBoss, true, true);
		}

		wallAnim.WallDown();
		
		yield return new WaitForSeconds( isBoss? 2.0f : 0.5f);
		
		SetBattleForCurrentRound();
		
		TurnManager.Instance.UpdateTurnCount();
	}

	/// <summary>
	/// Rewards wait for the win tip; DropRewardsOnWinTipDismissal polls the flag WinTipDismissed
	/// sets.
	/// </summary>
	protected override void WinBattle()
	{
        GA.API.Design.NewEvent(CustomDesignEvent.GenerateProgressEvent(ProgressType.Complete, areaId, questId));
		hasWin = true;
		tipManager.ShowWinTip();
		
		StartCoroutine(DropRewardsOnWinTipDismissal());
	}
	
	private IEnumerator DropRewardsOnWinTipDismissal()
	{
		// Checked once per frame until the player closes the win tip.
		while(!isWinTipDismissed)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(0.5f);

		SoundManager.Instance.Play(SFX.VictoryCoinDropping);
		endOfBattleRewards.DropRewards();
		
		StartCoroutine(MoveToRewardScene());
	}

	private IEnumerator DropRewardCompleted()
	{
		yield return new WaitForSeconds(2.0f); 
	}
	

}

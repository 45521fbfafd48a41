/*
 * Animates the battle result panel. SetTarget must run before the object is enabled: it stores the
 * coin and exp targets and looks up the exp bounds of the current level. OnEnable sets the bar
 * fill, builds item and monster icons from battle persistent data, and starts a chain. Coins count
 * up first, then exp fills with a pause at each level boundary, then item rows appear one by one.
 * A click before the chain ends jumps to the final state, and a click afterwards moves to the
 * helper view after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class RewardResultHelper : MonoBehaviour {
    //For coin count animation
    float currentCoin = 0;
    public float targetCoin = 0;

    //For exp bar animation
    public GameObject levelUpGO;
    int currentLevel;
    int addedExp;
    public float currentExp = 0;
    public float expDiff = 0;
    public float minExpForCurrentLevel = 0;
    public float maxExpForCurrentLevel;
    public float targetExp = 0;
    int totalReward;

	[SerializeField] protected UIGrid gridItems;
	[SerializeField] protected UIGrid gridMonsters;

	public UILabel questName;
	public UILabel coinLabel;
	public UILabel expLabel;
	public UILabel expToNextLevelLabel;
	public UISprite expSprite;
	
	public List<UILabel> itemGets;
	
    protected bool isAnimatingLevelUp = false;

    bool isAllAnimationFinished = false;
    bool isCoinAnimationFinished = false;
    bool isExpAnimationFinished = false;
    /// <summary>
    /// At 7000 coins per second, 3500 gold takes about half a second of frames.
    /// </summary>
    float addCoinAmountPerSecond = 7000.0f;
    /// <summary>
    /// At 100 exp per second, 250 exp takes about 2.5 s plus any level-up pauses.
    /// </summary>
    float addAmountPerSecond = 100.0f;

	protected virtual void OnEnable() {
		// The fill is the share of the level span already covered. For example, with min 100, max
		// 300 (span 200) and current 150, the fill is 1 - 150/200 = 0.25.
		expSprite.fillAmount = 1 - ((maxExpForCurrentLevel - currentExp) / expDiff);

        GetRewards();

        StartCoroutine(StartCoinAnimation());
    }

    protected void GetRewards() {
		GameObjectGenerator itemGenerator = gridItems.GetComponent<GameObjectGenerator>();
        // The count is set before generating so that one view is made per dropped id.
        itemGenerator.totalNumber = BattlePersistentData.Instance.evoDroppedIds.Count;
        List<RewardItemViewHelper> itemViews = itemGenerator.GenerateAndRetrieveListAsComponent<RewardItemViewHelper>(new Vector3(0.8f, 0.8f, 1f));
        
        GameObjectGenerator monsterGenerator = gridMonsters.GetComponent<GameObjectGenerator>();
        monsterGenerator.totalNumber = BattlePersistentData.Instance.eggDroppedIds.Count;
        List<IconHelper> monsterIcons = monsterGenerator.GenerateAndRetrieveListAsComponent<IconHelper>();

        // Views are paired by index with the dropped ids and their amounts.
        for (int i = 0; i < itemViews.Count; i++) {
            itemViews[i].UpdateUI(BattlePersistentData.Instance.evoDroppedIds[i], BattlePersistentData.Instance.evoDroppedAmount[i]);
        }

        for (int i = 0; i < monsterIcons.Count; i++) {
            monsterIcons[i].SetClickable(false);
            monsterIcons[i].SetUiGeneric(BattlePersistentData.Instance.eggDroppedIds[i]);
        }
        
		gridItems.Reposition();
		gridMonsters.Reposition();
    }

    protected IEnumerator StartCoinAnimation() {
        yield return new WaitForSeconds(0.5f);
        // Coins are added, then one frame passes, then the value is clamped. This makes the last
        // label show exactly the target.
        while (currentCoin < targetCoin) {
            currentCoin += addCoinAmountPerSecond * Time.deltaTime;
            yield return null;
            
            if (currentCoin > targetCoin) {
                currentCoin = targetCoin;
            }
			
			coinLabel.text = ((int)currentCoin).ToString();
        }

        yield return new WaitForSeconds(0.5f);
        isCoinAnimationFinished = true;
        // Exp animation starts only after the coin count finishes.
        StartCoroutine(StartExpAnimation());
    }

    protected IEnumerator StartExpAnimation() {

        //For EXP bip
        bool doPlayEXPBips = true;

        yield return new WaitForSeconds(0.5f);
        while (currentExp < targetExp) {
            // During a level-up animation exp holds still, but the loop keeps yielding each frame.
            if (!isAnimatingLevelUp) {
                
                currentExp += addAmountPerSecond * Time.deltaTime;
                if (doPlayEXPBips) {
                    doPlayEXPBips = false;
                    // The exp sound plays once, for the time needed to reach this level's max. For
                    // example, 200 exp remaining at 100/s plays for 2 s.
                    SoundManager.Instance.PlayForDuration(SFX.RunningEXP, (maxExpForCurrentLevel - currentExp)/addAmountPerSecond);
                }

                // Exp is clamped to whichever comes first, the target or the level max, so a level
                // boundary is always landed on exactly. For example, with max 300 and target 550,
                // a frame reaching 301 is set to 300.
                if (currentExp > targetExp) {
                    if (targetExp > maxExpForCurrentLevel) {
                        currentExp = maxExpForCurrentLevel;
                    } else {
                        currentExp = targetExp;
                	}
				} else if (currentExp > maxExpForCurrentLevel) {
					if (currentExp > targetExp) {
						currentExp = targetExp;
					} else {
						currentExp = maxExpForCurrentLevel;
					}
				}
				
				expSprite.fillAmount = 1 - ((maxExpForCurrentLevel - currentExp) / expDiff);
				// Shows exp gained so far. For example, with 150 added, target 550 and current
				// 480, it shows 80.
				expLabel.text = ((int)(addedExp - (targetExp - currentExp))).ToString();
				expToNextLevelLabel.text = ((int)(maxExpForCurrentLevel - currentExp)).ToString();
                
                // On reaching the max, the level-up pause starts and the bounds move to the next
                // level's lookups, so filling resumes within the new span.
                if (currentExp >= maxExpForCurrentLevel) {
                    isAnimatingLevelUp = true;
                    StartCoroutine(StartLevelUpAnimation());
                    currentLevel += 1;
                    minExpForCurrentLevel = DBManager.Instance.GetPlayerExpToNext(currentLevel - 1);
                    maxExpForCurrentLevel = DBManager.Instance.GetPlayerExpToNext(currentLevel);
                    expDiff = maxExpForCurrentLevel - minExpForCurrentLevel;
                }
            }
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        isExpAnimationFinished = true;
        ShowRewards();
    }

	protected virtual IEnumerator StartLevelUpAnimation() {
        SoundManager.Instance.Play(SFX.PlayerLevelUp);
        isAnimatingLevelUp = true;
        levelUpGO.SetActive(true);

        // The level-up banner stays for 1.75 s before exp filling continues.
        yield return new WaitForSeconds(1.75f);
        levelUpGO.SetActive(false);
        isAnimatingLevelUp = false;
    }

    protected void ShowRewards() {
        StartCoroutine(StartRewardAnimation(totalReward));
	}

    protected IEnumerator StartRewardAnimation(int totalReward) {
        gridItems.gameObject.SetActive(true);

        // Each generated item row appears half a second apart, and then the whole monster grid
        // appears at once.
        for (int i = 0; i < gridItems.transform.childCount; i++) {
            gridItems.transform.GetChild(i).gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }

        gridMonsters.gameObject.SetActive(true);
        
        // From here on, a click moves on instead of force-completing.
        isAllAnimationFinished = true;
	}
	
	protected virtual IEnumerator MoveOn() {
		yield return new WaitForSeconds(1.5f);

        // Stops every coroutine on this component before handing over to the helper view.
        StopAllCoroutines();
			
        RewardManager.Instance.ShowHelperView();
	}

	protected void ForceCompleteAll() {
		// Halts the chain at whatever point it reached, then writes each unfinished part's final
		// values directly.
		StopAllCoroutines();
		SoundManager.Instance.Play(SFX.UIButtonClickPositive);
		
		isAllAnimationFinished = true;
		
		if (isCoinAnimationFinished == false) {
			coinLabel.text = ((int)targetCoin).ToString();
		}
		
		if (isExpAnimationFinished == false) {
			levelUpGO.SetActive(false);
            // Level and bounds are read again from the database's current player level instead of
            // stepping through each level-up.
            currentLevel = DBManager.Instance.GetPlayerLevel();
            minExpForCurrentLevel = DBManager.Instance.GetPlayerExpToNext(currentLevel - 1);
            maxExpForCurrentLevel = DBManager.Instance.GetPlayerExpToNext(currentLevel);
            expDiff = maxExpForCurrentLevel - minExpForCurrentLevel;
            
            // The fill is computed from the exp target within the final level's span.
            expSprite.fillAmount = 1 - ((maxExpForCurrentLevel - targetExp) / expDiff);
			expLabel.text = addedExp.ToString();
			expToNextLevelLabel.text = ((int)(maxExpForCurrentLevel - targetExp)).ToString();
		}
		
		for (int i = 0; i < totalReward; i++) {
			itemGets[i].gameObject.SetActive(true);
		}
		
		gridItems.gameObject.SetActive(true);
		gridMonsters.gameObject.SetActive(true);
	}
	
	public void SetTarget(int targetCoin, int currentLevel, int currentExp, int targetExp, string questName, int addedExp) {
		this.targetCoin = targetCoin;
		this.currentExp = currentExp;
		this.targetExp = targetExp;
		this.addedExp = addedExp;

		this.currentLevel = currentLevel;
		
        minExpForCurrentLevel = DBManager.Instance.GetPlayerExpToNext(currentLevel - 1);
        maxExpForCurrentLevel = DBManager.Instance.GetPlayerExpToNext(currentLevel);
        // Mathf.Max only affects the span, keeping a negative lower-level lookup from widening it
        // past the max.
        expDiff = maxExpForCurrentLevel - Mathf.Max(0, minExpForCurrentLevel);

        this.questName.text = questName;
	}
	
	public void ShowResult() {
		StartCoroutine(StartCoinAnimation());
	}
	
	public void ShowCoin() {
		// Resets the bar fill to the starting exp before restarting the coin count.
		expSprite.fillAmount = 1 - ((maxExpForCurrentLevel - currentExp) / expDiff);
		StartCoroutine(StartCoinAnimation());
	}
	
	public void OnClick() {
		Debug.Log ("RESULTCLICK");
		if (isAllAnimationFinished) {
            // The collider is disabled so that repeat clicks during the 1.5 s move-on delay are
            // ignored.
            collider.enabled = false;
            SoundManager.Instance.Play(SFX.UIButtonClickPositive);
			StartCoroutine(MoveOn());
		} else {
			ForceCompleteAll();
		}
	}
}

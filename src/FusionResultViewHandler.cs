using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Animates the exp bar through every gained level, then shows the final level, exp and stats.
/// </summary>
public class FusionResultViewHandler : MonoBehaviour {

    public static FusionResultViewHandler Instance { get; private set; }

    [SerializeField] private UISprite progressBar;
    [SerializeField] private UILabel labelCurrentEXP, labelNextLevelEXP;
    [SerializeField] private UILabel labelOldLevel, labelNewLevel, labelLUCK;
    [SerializeField] private UILabel labelOldHP, labelOldATK, labelOldSPD;
    [SerializeField] private UILabel labelNewHP, labelNewATK, labelNewSPD;
    [SerializeField] private UILabel labelAdditionalHP, labelAdditionalATK, labelAdditionalSPD;

    [SerializeField] private GameObject holderAfterEffects;
    /// <summary>
    /// Bar fraction filled per second; a full bar at 0.1 takes 10 seconds.
    /// </summary>
    [SerializeField] private float fillRate = 0.1f;

    /// <summary>
    /// o means the start value and t the target value: bar fill, level and stats.
    /// </summary>
    private float _oVal, _tVal; private int _cLvl, _tLvl;
    private int _oHP, _tHP, _oATK, _tATK; private float _oSPD, _tSPD;
    /// <summary>
    /// Number of full bars still to fill before the final partial one.
    /// </summary>
    private int _iteration; private float _stepSize;
    private float _runningEXP; private int _finalEXP;
    private FusionData _data;
    public bool IsComplete { get; private set; }

    private Action OnLevelUp;
    private Action OnComplete;

    void Awake() {Instance = this;}

    void Start() {
        progressBar.fillAmount = 0f;
        labelCurrentEXP.text = "0"; labelNextLevelEXP.text = "0";
    }

    /// <summary>
    /// Jumps straight to the final values; the level-up sound plays if any level was still left to
    /// gain.
    /// </summary>
    public void SkipToEnd() {
        if(_cLvl != _tLvl) {
            SoundManager.Instance.Play(SFX.FusionLevelUp);
        }
        OnFinish();
    }

    public void DoFill(FusionData data) {
        _data = data;
        IsComplete = false;

        int finalEXP = data.currentEXP + data.additionalEXP;
        // The fractional part of the level becomes the final bar fill; a result of 4.3 means level
        // 4 with the bar 30% full.
        float finalLevel = 1.0f + MonsterGrowthCalculator.getUntrimmedLevelFromTotalEXP(finalEXP, data.rarity);

        _runningEXP = data.currentEXP;
        _finalEXP = finalEXP;

        _iteration = Mathf.Max(0, Mathf.FloorToInt(finalLevel - data.currentLevel));
        // Reaching max level drops one full bar, because the final leg then fills to 1.0 instead
        // of to a fraction.
        if (finalLevel >= data.maxLevel) {
            _iteration = Mathf.Max(0, _iteration - 1);
        }

        // An already maxed monster shows a full bar and skips the animation.
        if (data.currentLevel == data.maxLevel) {
            _oVal = 1.0f; _tVal = 1.0f;
        }
        else {
            var previousEXP = MonsterGrowthCalculator
                .getTotalEXPToNextLevel(data.currentLevel - 1, data.rarity);
            // Progress inside the current level. Starting at 150 exp with levels spanning 100 to
            // 300 gives 0.25.
            _oVal = ((float)data.currentEXP - previousEXP)/
                (MonsterGrowthCalculator.getTotalEXPToNextLevel(data.currentLevel, data.rarity) - previousEXP);

            _tVal = finalLevel - Mathf.FloorToInt(finalLevel);
            if (finalLevel >= data.maxLevel) {
                _tVal = 1.0f;
            }
        }

        _cLvl = data.currentLevel;
        _tLvl = Mathf.FloorToInt(finalLevel);

        _oHP = MonsterGrowthCalculator.getImprovedBaseHP(data.baseHP, data.maxHP, 
                                                         _cLvl, data.maxLevel);
        _tHP = MonsterGrowthCalculator.getImprovedBaseHP(data.baseHP, data.maxHP,
                                                         _tLvl, data.maxLevel);
        _oATK = MonsterGrowthCalculator.getImprovedBaseATK(data.baseATK, data.maxATK,
                                                           _cLvl, data.maxLevel);
        _tATK = MonsterGrowthCalculator.getImprovedBaseATK(data.baseATK, data.maxATK,
                                                           _tLvl, data.maxLevel);
        _oSPD = MonsterGrowthCalculator.getImprovedBaseSPD(data.baseSPD, data.maxSPD,
                                                           _cLvl, data.maxLevel);
        _tSPD = MonsterGrowthCalculator.getImprovedBaseSPD(data.baseSPD, data.maxSPD,
                                                           _tLvl, data.maxLevel);
        

        progressBar.fillAmount = _oVal;
        _stepSize = getQuantitativeStepSize();

        // At max level, the requirement of the previous level is shown, since no next level
        // exists.
        labelNextLevelEXP.text = MonsterGrowthCalculator.getTotalEXPToNextLevel(data.currentLevel == data.maxLevel ? _cLvl - 1 : _cLvl, 
                                                                                data.rarity)
                                                         .ToString();
        labelCurrentEXP.text = data.currentEXP.ToString();
        labelOldLevel.text = _cLvl.ToString(); labelNewLevel.text = _cLvl.ToString();

        labelLUCK.text = (data.baseLUCK + data.additionalLUCK).ToString();

        labelOldHP.text = _oHP.ToString(); labelNewHP.text = _oHP.ToString();
        labelAdditionalHP.text = string.Format("+{0}", data.additionalHP);

        labelOldATK.text = _oATK.ToString(); labelNewATK.text = _oATK.ToString();
        labelAdditionalATK.text = string.Format("+{0}", data.additionalATK);

        labelOldSPD.text = _oSPD.ToString("0.00"); labelNewSPD.text = _oSPD.ToString("0.00");
        labelAdditionalSPD.text = string.Format("+{0:0.00}", data.additionalSPD);

        HideAfterEffects();
        if (data.currentLevel == data.maxLevel) {
            SkipToEnd();
        }
        else {
            // Started by name so StopFill can stop it with StopCoroutine(string).
            StartCoroutine("Fill", data);
        }
    }

    private IEnumerator Fill (FusionData data) {
        yield return new WaitForSeconds(1.0f);

        bool doPlayEXPBips = true;
        while (true) {
            if(_iteration > 0) {
                if(doPlayEXPBips) {
                    doPlayEXPBips = false;
                    SoundManager.Instance.PlayForDuration(SFX.RunningEXP, (1.0f - progressBar.fillAmount) / fillRate);
                }

                progressBar.fillAmount = Mathf.Min(1.0f, progressBar.fillAmount + fillRate * Time.deltaTime);
                if (progressBar.fillAmount >= 1.0f) {
                    // Each full bar raises the level by one and starts the bar again from empty.
                    progressBar.fillAmount = 0f;
                    --_iteration;
                    ++_cLvl;
                    doPlayEXPBips = true;
                    OnIterationEnd(data);
                }
            }
            else {
                if (doPlayEXPBips) {
                    doPlayEXPBips = false;
                    SoundManager.Instance.PlayForDuration(SFX.FusionRunningEXP, (_tVal - progressBar.fillAmount) / fillRate);
                }

                progressBar.fillAmount = Mathf.Min(_tVal, progressBar.fillAmount + fillRate * Time.deltaTime);
                if (progressBar.fillAmount >= _tVal) {
                    OnFinish();
                    yield break;
                } 
            }
            UpdateRunningEXP();
            yield return null;
        }
    }

    private void OnFinish() {
        if (_tLvl == _data.maxLevel && _data.currentLevel < _data.maxLevel) {
            SoundManager.Instance.Play(SFX.FusionLevelUp);
        }

        StopFill();
        IsComplete = true;
        // At max level, _tVal can be below 1, so the bar is forced full.
        progressBar.fillAmount = _tLvl == _data.maxLevel ? 1 : _tVal;
        labelCurrentEXP.text = _finalEXP.ToString();
        labelNextLevelEXP.text = MonsterGrowthCalculator.getTotalEXPToNextLevel(_tLvl == _data.maxLevel ? _tLvl - 1 : _tLvl,
                                                                                _data.rarity).ToString();
        labelNewLevel.text = _tLvl.ToString();
        labelNewHP.text = _tHP.ToString(); 
        labelNewATK.text = _tATK.ToString(); 
        labelNewSPD.text = _tSPD.ToString("0.00");
        ShowAfterEffects();
        
    }

    private void OnIterationEnd(FusionData data) {
        SoundManager.Instance.Play(SFX.FusionLevelUp);
        ShowAfterEffects();
        UpdateRunningLevel();
        UpdateRunningHP(data); 
        UpdateRunningATK(data);
        UpdateRunningSPD(data);

        if (_cLvl < data.maxLevel) {
            labelNextLevelEXP.text = MonsterGrowthCalculator.getTotalEXPToNextLevel(_cLvl, data.rarity).ToString();
        }
        _stepSize = getQuantitativeStepSize();
    }

    private void StopFill () {
        StopCoroutine("Fill");
    }

    private void ShowAfterEffects () {
        holderAfterEffects.SetActive(true);
    }

    private void HideAfterEffects() {
        holderAfterEffects.SetActive(false);
    }

    private void UpdateRunningEXP() {
        _runningEXP = Mathf.Min(MonsterGrowthCalculator.getTotalEXPToNextLevel(_cLvl, _data.rarity), 
                                _runningEXP + _stepSize*Time.deltaTime);
        labelCurrentEXP.text = Mathf.RoundToInt(_runningEXP).ToString();
    }

    private void UpdateRunningLevel() {
        labelNewLevel.text = _cLvl.ToString();
    }

    private void UpdateRunningHP(FusionData data) {
        labelNewHP.text = MonsterGrowthCalculator.getImprovedBaseHP(data.baseHP, data.maxHP,
                                                                    _cLvl, data.maxLevel)
                                                 .ToString();
    }

    private void UpdateRunningATK(FusionData data) {
        labelNewATK.text = MonsterGrowthCalculator.getImprovedBaseATK(data.baseATK, data.maxATK,
                                                                      _cLvl, data.maxLevel)
                                                  .ToString();
    }

    private void UpdateRunningSPD(FusionData data) {
        labelNewSPD.text = MonsterGrowthCalculator.getImprovedBaseSPD(data.baseSPD, data.maxSPD,
                                                                      _cLvl, data.maxLevel)
                                                  .ToString("0.00");
    }

    /// <summary>
    /// Exp per second that keeps the exp label in step with the bar: the current level's exp span
    /// times fillRate.
    /// </summary>
    private float getQuantitativeStepSize() {
        return (MonsterGrowthCalculator.getTotalEXPToNextLevel(_cLvl, _data.rarity) -
                MonsterGrowthCalculator.getTotalEXPToNextLevel(_cLvl - 1, _data.rarity))*fillRate;
    }
}

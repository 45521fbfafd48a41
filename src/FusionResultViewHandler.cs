/*
 * Animates a fusion's result from a FusionData. DoFill computes the start and target bar fill,
 * level and stats, shows the old values and starts the Fill coroutine. Fill runs the bar to full
 * once per level gained, raising level and stats at each wrap, then runs it to the target fraction
 * and calls OnFinish, which writes every final value. SkipToEnd jumps straight to OnFinish, and a
 * base already at max level skips the animation.
 */
using System;
using UnityEngine;
using System.Collections;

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
    /// Bar fraction gained per second; at 0.1 one full level takes 10 s.
    /// </summary>
    [SerializeField] private float fillRate = 0.1f;

    /// <summary>
    /// Start and target values of the bar fill, level and stats.
    /// </summary>
    private float _startFill, _targetFill; private int _currentLevel, _targetLevel;
    private int _startHP, _targetHP, _startATK, _targetATK; private float _startSPD, _targetSPD;
    /// <summary>
    /// _iteration counts the full-bar wraps still to play, and _stepSize is the exp per second the
    /// counter gains at the current level.
    /// </summary>
    private int _iteration; private float _stepSize;
    /// <summary>
    /// _runningEXP is the animated counter value; _finalEXP is the exact value OnFinish writes.
    /// </summary>
    private float _runningEXP; private int _finalEXP;
    private FusionData _data;
    /// <summary>
    /// False from DoFill until OnFinish runs.
    /// </summary>
    public bool IsComplete { get; private set; }

    private Action OnLevelUp;
    private Action OnComplete;

    void Awake() {Instance = this;}

    void Start() {
        progressBar.fillAmount = 0f;
        labelCurrentEXP.text = "0"; labelNextLevelEXP.text = "0";
    }

    /// <summary>
    /// Plays the level-up sound when levels were still to be shown. OnFinish stops Fill, so calling
    /// this mid-animation ends the coroutine.
    /// </summary>
    public void SkipToEnd() {
        if(_currentLevel != _targetLevel) {
            SoundManager.Instance.Play(SFX.FusionLevelUp);
        }
        OnFinish();
    }

    public void DoFill(FusionData data) {
        _data = data;
        IsComplete = false;

        // finalLevel is fractional, the level plus progress into it. An untrimmed value of 4.25
        // gives finalLevel 5.25: level 5, a quarter of the way to 6.
        int finalEXP = data.currentEXP + data.additionalEXP;
        float finalLevel = 1.0f + MonsterGrowthCalculator.getUntrimmedLevelFromTotalEXP(finalEXP, data.rarity);

        _runningEXP = data.currentEXP;
        _finalEXP = finalEXP;

        // One wrap per whole level gained: from level 3 to 5.25 that is 2. If finalLevel reaches
        // maxLevel one wrap is dropped, because the final segment, with _targetFill forced to 1,
        // draws the last climb. From 8 to a max of 10 that is one wrap, then a full final segment.
        _iteration = Mathf.Max(0, Mathf.FloorToInt(finalLevel - data.currentLevel));
        if (finalLevel >= data.maxLevel) {
            _iteration = Mathf.Max(0, _iteration - 1);
        }

        // At max level the bar is shown full and is not animated.
        if (data.currentLevel == data.maxLevel) {
            _startFill = 1.0f; _targetFill = 1.0f;
        }
        else {
            // _startFill is progress within the current level. With thresholds of 1000 before and
            // 1600 after, 1300 current exp gives 300/600 = 0.5.
            var previousEXP = MonsterGrowthCalculator
                .getTotalEXPToNextLevel(data.currentLevel - 1, data.rarity);
            _startFill = ((float)data.currentEXP - previousEXP)/
                (MonsterGrowthCalculator.getTotalEXPToNextLevel(data.currentLevel, data.rarity) - previousEXP);

            _targetFill = finalLevel - Mathf.FloorToInt(finalLevel);
            if (finalLevel >= data.maxLevel) {
                _targetFill = 1.0f;
            }
        }

        _currentLevel = data.currentLevel;
        _targetLevel = Mathf.FloorToInt(finalLevel);

        // Stats are computed only at the current and target levels; the levels in between are
        // shown by the UpdateRunning methods at each wrap.
        _startHP = MonsterGrowthCalculator.getImprovedBaseHP(data.baseHP, data.maxHP, 
                                                             _currentLevel, data.maxLevel);
        _targetHP = MonsterGrowthCalculator.getImprovedBaseHP(data.baseHP, data.maxHP,
                                                              _targetLevel, data.maxLevel);
        _startATK = MonsterGrowthCalculator.getImprovedBaseATK(data.baseATK, data.maxATK,
                                                               _currentLevel, data.maxLevel);
        _targetATK = MonsterGrowthCalculator.getImprovedBaseATK(data.baseATK, data.maxATK,
                                                                _targetLevel, data.maxLevel);
        _startSPD = MonsterGrowthCalculator.getImprovedBaseSPD(data.baseSPD, data.maxSPD,
                                                               _currentLevel, data.maxLevel);
        _targetSPD = MonsterGrowthCalculator.getImprovedBaseSPD(data.baseSPD, data.maxSPD,
                                                                _targetLevel, data.maxLevel);
        

        progressBar.fillAmount = _startFill;
        _stepSize = getQuantitativeStepSize();

        // At max level there is no next level, so the label shows the exp total that reached the
        // current level.
        labelNextLevelEXP.text = MonsterGrowthCalculator.getTotalEXPToNextLevel(data.currentLevel == data.maxLevel ? _currentLevel - 1 : _currentLevel, 
                                                                                data.rarity)
                                                         .ToString();
        labelCurrentEXP.text = data.currentEXP.ToString();
        labelOldLevel.text = _currentLevel.ToString(); labelNewLevel.text = _currentLevel.ToString();

        // Luck is not animated; it is shown once as base plus additional.
        labelLUCK.text = (data.baseLUCK + data.additionalLUCK).ToString();

        labelOldHP.text = _startHP.ToString(); labelNewHP.text = _startHP.ToString();
        labelAdditionalHP.text = string.Format("+{0}", data.additionalHP);

        labelOldATK.text = _startATK.ToString(); labelNewATK.text = _startATK.ToString();
        labelAdditionalATK.text = string.Format("+{0}", data.additionalATK);

        labelOldSPD.text = _startSPD.ToString("0.00"); labelNewSPD.text = _startSPD.ToString("0.00");
        labelAdditionalSPD.text = string.Format("+{0:0.00}", data.additionalSPD);

        HideAfterEffects();
        if (data.currentLevel == data.maxLevel) {
            SkipToEnd();
        }
        else {
            // Started by name so that StopFill can stop it with StopCoroutine(string).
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
                    // The sound lasts as long as the rest of the bar takes to fill: from 0.5 at
                    // rate 0.1 that is 5 s. It restarts after each wrap.
                    SoundManager.Instance.PlayForDuration(SFX.RunningEXP, (1.0f - progressBar.fillAmount) / fillRate);
                }

                progressBar.fillAmount = Mathf.Min(1.0f, progressBar.fillAmount + fillRate * Time.deltaTime);
                if (progressBar.fillAmount >= 1.0f) {
                    // A wrap resets the bar to 0 and counts one level; any overshoot past 1 in
                    // that frame is dropped.
                    progressBar.fillAmount = 0f;
                    --_iteration;
                    ++_currentLevel;
                    doPlayEXPBips = true;
                    OnIterationEnd(data);
                }
            }
            else {
                if (doPlayEXPBips) {
                    doPlayEXPBips = false;
                    SoundManager.Instance.PlayForDuration(SFX.FusionRunningEXP, (_targetFill - progressBar.fillAmount) / fillRate);
                }

                // The final segment is clamped at _targetFill, so OnFinish runs on the frame it is
                // reached.
                progressBar.fillAmount = Mathf.Min(_targetFill, progressBar.fillAmount + fillRate * Time.deltaTime);
                if (progressBar.fillAmount >= _targetFill) {
                    OnFinish();
                    yield break;
                } 
            }
            UpdateRunningEXP();
            yield return null;
        }
    }

    private void OnFinish() {
        if (_targetLevel == _data.maxLevel && _data.currentLevel < _data.maxLevel) {
            SoundManager.Instance.Play(SFX.FusionLevelUp);
        }

        StopFill();
        IsComplete = true;
        // At max level, _targetFill can be below 1, so the bar is forced full.
        progressBar.fillAmount = _targetLevel == _data.maxLevel ? 1 : _targetFill;
        labelCurrentEXP.text = _finalEXP.ToString();
        labelNextLevelEXP.text = MonsterGrowthCalculator.getTotalEXPToNextLevel(_targetLevel == _data.maxLevel ? _targetLevel - 1 : _targetLevel,
                                                                                _data.rarity).ToString();
        labelNewLevel.text = _targetLevel.ToString();
        labelNewHP.text = _targetHP.ToString(); 
        labelNewATK.text = _targetATK.ToString(); 
        labelNewSPD.text = _targetSPD.ToString("0.00");
        ShowAfterEffects();
        
    }

    /// <summary>
    /// Called once per wrap after _currentLevel has risen. At max level the next-level label is
    /// left as it was. The step size is recomputed because each level spans a different amount of
    /// exp.
    /// </summary>
    private void OnIterationEnd(FusionData data) {
        SoundManager.Instance.Play(SFX.FusionLevelUp);
        ShowAfterEffects();
        UpdateRunningLevel();
        UpdateRunningHP(data); 
        UpdateRunningATK(data);
        UpdateRunningSPD(data);

        if (_currentLevel < data.maxLevel) {
            labelNextLevelEXP.text = MonsterGrowthCalculator.getTotalEXPToNextLevel(_currentLevel, data.rarity).ToString();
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

    /// <summary>
    /// Caps the counter at the current level's threshold so it never runs ahead of the bar;
    /// OnFinish then writes the exact _finalEXP.
    /// </summary>
    private void UpdateRunningEXP() {
        _runningEXP = Mathf.Min(MonsterGrowthCalculator.getTotalEXPToNextLevel(_currentLevel, _data.rarity), 
                                _runningEXP + _stepSize*Time.deltaTime);
        labelCurrentEXP.text = Mathf.RoundToInt(_runningEXP).ToString();
    }

    private void UpdateRunningLevel() {
        labelNewLevel.text = _currentLevel.ToString();
    }

    private void UpdateRunningHP(FusionData data) {
        labelNewHP.text = MonsterGrowthCalculator.getImprovedBaseHP(data.baseHP, data.maxHP,
                                                                    _currentLevel, data.maxLevel)
                                                 .ToString();
    }

    private void UpdateRunningATK(FusionData data) {
        labelNewATK.text = MonsterGrowthCalculator.getImprovedBaseATK(data.baseATK, data.maxATK,
                                                                      _currentLevel, data.maxLevel)
                                                  .ToString();
    }

    private void UpdateRunningSPD(FusionData data) {
        labelNewSPD.text = MonsterGrowthCalculator.getImprovedBaseSPD(data.baseSPD, data.maxSPD,
                                                                      _currentLevel, data.maxLevel)
                                                  .ToString("0.00");
    }

    /// <summary>
    /// Exp per second that matches the bar's speed: a level spanning 600 exp at fillRate 0.1 gives
    /// 60 exp/s.
    /// </summary>
    private float getQuantitativeStepSize() {
        return (MonsterGrowthCalculator.getTotalEXPToNextLevel(_currentLevel, _data.rarity) -
                MonsterGrowthCalculator.getTotalEXPToNextLevel(_currentLevel - 1, _data.rarity))*fillRate;
    }
}

/*
 * Shows a monster's experience as a "current / next" label and a progress bar across the current
 * level.
 */
using UnityEngine;

public class MonsterBoxEXPViewHandler : MonoBehaviour {

    [SerializeField]
    private UILabel labelCurrentEXP;

    [SerializeField]
    private UILabel labelNextEXP;

    [SerializeField]
    private UISprite progressBar;

    public void Reset() {
        this.labelCurrentEXP.text = "0";
        this.labelNextEXP.text = "0";
        this.progressBar.fillAmount = 0;
    }

    public void UpdateFields( int currentEXP, int currentLevel, int maxLevel, int rarity ) {
        // Level 1 starts at the total for level 0, which is 0.
        int previousLevelTotalExp = MonsterGrowthCalculator.getTotalEXPToNextLevel( currentLevel - 1, rarity );
        // At max level the lookup uses maxLevel - 1, so no total past the last level is requested.
        int nextLevelTotalExp = MonsterGrowthCalculator.getTotalEXPToNextLevel( currentLevel == maxLevel ? maxLevel - 1 : currentLevel, rarity);

        if( currentLevel < maxLevel ) {
            this.labelNextEXP.text = currentEXP.ToString() + " / " + nextLevelTotalExp.ToString();
        }
        else {
            this.labelNextEXP.text = string.Empty;
        }

        // Fill is the share of the level done: with 100 at the level's start, 300 at the next and
        // 200 earned, (200-100)/(300-100) = 0.5. At max level the bar is full.
        this.progressBar.fillAmount = ( currentLevel == maxLevel ? 1.0f : ( (float)currentEXP - (float)previousLevelTotalExp ) / ( (float)nextLevelTotalExp - (float)previousLevelTotalExp ) );

    }
	
}

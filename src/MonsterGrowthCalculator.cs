using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// This is for computing the effect of growth and fusion on a monster's attributes
/// </summary>
public static class MonsterGrowthCalculator
{
    /// <summary>
    /// Total EXP a monster of this rarity needs to reach the given level
    /// </summary>
    /// <returns>The total exp.</returns>
    /// <param name="currentLevel">Current level.</param>
    /// <param name="rarity">Rarity.</param>
    public static int getTotalEXPToNextLevel(int currentLevel,int rarity)
    {
        // Growth rows are indexed by rarity - 1, so rarity must start at 1 and stay within the
        // table.
        JSONObject growthData = DBManager.Instance.GetGrowthData()[rarity - 1].Obj;
        int maxEXP = (int)growthData["max_exp"].Number;
        int maxLevel = (int)growthData["max_level"].Number;
        // Curve: max_exp * (level / (max_level - 1))^2.60127. For example, with max_exp 10000 and
        // max_level 100, level 50 needs about 1690 EXP and level 99 needs the full 10000.
        return Mathf.RoundToInt(maxEXP * Mathf.Pow((currentLevel / (float)(maxLevel - 1)), Constants.growthRate));
    }

    public static float getUntrimmedLevelFromTotalEXP(int totalEXP, int rarity)
    {
        JSONObject growthData = DBManager.Instance.GetGrowthData()[rarity - 1].Obj;
        int maxEXP = (int)growthData["max_exp"].Number;
        int maxLevel = (int)growthData["max_level"].Number;

        // An exact match returns max_level - 1 directly, the top of the curve's range, without
        // going through the float inverse.
        if (totalEXP == maxEXP)
        {
            return maxLevel - 1;
        }

        float percentage = (totalEXP / (float)maxEXP);
        float topLevel = (float)(maxLevel - 1);
        float x = Constants.growthRate;

        // Inverts the EXP curve: x^y works out to percentage^(1/x) * (max_level - 1). Using the
        // example above, 1690 EXP gives about 50.0.
        float y = Mathf.Log(percentage * Mathf.Pow(topLevel, x), x) / x;

        // Returned without rounding so callers can read the progress between levels.
        return Mathf.Pow(x, y);
    }

    /// <summary>
    /// This is the level reached with the given total EXP for this rarity
    /// </summary>
    /// <param name="totalEXP"></param>
    /// <returns></returns>
    public static int getLevelFromTotalEXP(int totalEXP,int rarity)
    {
        JSONObject growthData = DBManager.Instance.GetGrowthData()[rarity - 1].Obj;
        int maxEXP = (int)growthData["max_exp"].Number;
        int maxLevel = (int)growthData["max_level"].Number;

        // The top case is handled here so float error in the inverse cannot land just below
        // max_level - 1.
        if (totalEXP == maxEXP)
        {
            return maxLevel - 1;
        }
        
        // With 0 EXP the log becomes -Infinity and the power gives 0, so the level is 0.
        float percentage = (totalEXP / (float)maxEXP);
        float topLevel = (float)(maxLevel - 1);
        float x = Constants.growthRate;

        float y = Mathf.Log(percentage * Mathf.Pow(topLevel, x), x) / x;
        // Floors, so a monster stays on a level until it has all of the next level's EXP.
        return Mathf.FloorToInt(Mathf.Pow(x, y));
    }

    /// <summary>
    /// This will multiply efforts from fedMonster
    /// </summary>
    /// <returns>The exp multiplier for fusion success.</returns>
    /// <param name="type">Type.</param>
    public static float getEXPMultiplierForFusionSuccess(FusionSuccessType type)
    {
        float result = 1f;
        switch (type)
        {
            case FusionSuccessType.Normal:
                result = 1f;
                break;
            case FusionSuccessType.Big:
                result = 1.5f;
                break;
            case FusionSuccessType.Super:
                result = 2f;
                break;
            // Unlisted success types fall back to a multiplier of 1.
            default:
            break;
        }

        return result;
    }

    /// <summary>
    /// Attack scaled between base and max attack by current level
    /// </summary>
    /// <returns>The improved baseATK.</returns>
    /// <param name="baseVal">Base val.</param>
    /// <param name="maxVal">Max val.</param>
    public static int getImprovedBaseATK(int baseVal, int maxVal, int currentLevel, int maxLevel)
    {
        // Guards the division by maxLevel - 1 below.
        if (maxLevel == 1)
        {
            return baseVal;
        }
        float calculatedLevel = 0;
        if (maxLevel > 1)
        {
            // Linear from level 1 (base) to maxLevel (max). For example, base 100, max 300, level
            // 50 of 99 gives 49/98 = 0.5, so 200.
            calculatedLevel = (currentLevel - 1) / (float)(maxLevel - 1);
        }

        // The cast truncates toward zero, so partial points are dropped.
        return baseVal + (int)((maxVal - baseVal) * calculatedLevel);
    }

    /// <summary>
    /// This will calculate atk according to level and maxlevel
    /// </summary>
    /// <returns>The improved baseATK.</returns>
    /// <param name="boxId">Box identifier.</param>
    public static int getImprovedBaseATK (int boxId)
    {
		
		// The static data is looked up by monster id derived from the box, and the level comes
		// from the box entry.
		GeneralMonsterData generalMonsterData = DBManager.Instance.GetDictionaryGeneralMonsterData(DBManager.Instance.GetMonsterIdFromBoxId(boxId));
        AllyBoxData monsterData = DBManager.Instance.GetMonsterVariableData(boxId);

        if (generalMonsterData.maxLevel == 1)
        {
            return generalMonsterData.attack;
        }

        float calculatedLevel = (monsterData.current_level - 1) / (float)(generalMonsterData.maxLevel - 1);
        return generalMonsterData.attack + (int)((generalMonsterData.maxAttack - generalMonsterData.attack) * calculatedLevel);                
    }

    /// <summary>
    /// HP scaled between base and max hp by current level
    /// </summary>
    /// <returns>The improved baseHP.</returns>
    /// <param name="baseVal">Base val.</param>
    /// <param name="maxVal">Max val.</param>
    /// <param name="currentLevel">Current level.</param>
    /// <param name="maxLevel">Max level.</param>
    public static int getImprovedBaseHP(int baseVal, int maxVal, int currentLevel, int maxLevel)
    {
        if (maxLevel == 1)
        {
            return baseVal;
        }
        float calculatedLevel = 0;
        if (maxLevel > 1)
        {
            // Same linear blend as attack; with currentLevel 1 the result is exactly baseVal.
            calculatedLevel = (currentLevel - 1) / (float)(maxLevel - 1);
        }

        return baseVal + (int)((maxVal - baseVal) * calculatedLevel);
    }

    /// <summary>
    /// This will calculate hp according to level and maxlevel
    /// </summary>
    /// <returns>The improved baseHP.</returns>
    /// <param name="id">Identifier.</param>
    public static int getImprovedBaseHP(int id)
    {
		GeneralMonsterData generalMonsterData = DBManager.Instance.GetDictionaryGeneralMonsterData(DBManager.Instance.GetMonsterIdFromBoxId(id));
        AllyBoxData monsterData = DBManager.Instance.GetMonsterVariableData(id);

        if (generalMonsterData.maxLevel == 1)
        {
            return generalMonsterData.hp;
        }
        float calculatedLevel = 0;
        if (generalMonsterData.maxLevel > 1)
        {
            calculatedLevel = (monsterData.current_level - 1) / (float)(generalMonsterData.maxLevel - 1);
        }

        return generalMonsterData.hp + (int)((generalMonsterData.maxHp - generalMonsterData.hp) * calculatedLevel);        
    }

    /// <summary>
    /// Speed scaled between base and max speed by current level
    /// </summary>
    /// <returns>The improved BaseSPD.</returns>
    /// <param name="baseVal">Base val.</param>
    /// <param name="maxVal">Max val.</param>
    /// <param name="currentLevel">Current level.</param>
    /// <param name="maxLevel">Max level.</param>
    public static float getImprovedBaseSPD(float baseVal, float maxVal, int currentLevel, int maxLevel)
    {
        if (maxLevel == 1)
        {
            return baseVal;
        }
        // Kept as a float, with no truncation.
        float calculatedLevel = (currentLevel - 1) / (float)(maxLevel - 1);
        return baseVal + (maxVal - baseVal) * calculatedLevel;
    }

    public static float getImprovedBaseSPD(int id)
    {		
		
		GeneralMonsterData generalMonsterData = DBManager.Instance.GetDictionaryGeneralMonsterData(DBManager.Instance.GetMonsterIdFromBoxId(id));
        AllyBoxData monsterData = DBManager.Instance.GetMonsterVariableData(id);

        if (generalMonsterData.maxLevel == 1)
        {
            return generalMonsterData.speed;
        }

        float calculatedLevel = 0;
        if (generalMonsterData.maxLevel > 1)
        {
            calculatedLevel = (monsterData.current_level - 1) / (float)(generalMonsterData.maxLevel - 1);
        }

        return generalMonsterData.speed + (generalMonsterData.maxSpeed - generalMonsterData.speed) * calculatedLevel;        
    }


    public static int GetReactiveAttackDamage(int currentLevel, int maxLevel, int minDamage, int maxDamage)
    {
        // A single-level monster always gets minDamage.
        if (maxLevel == 1)
        {
            return minDamage;
        }

        float calculatedLevel = 0;
        if (maxLevel > 1)
        {
            calculatedLevel = (currentLevel - 1) / (float)(maxLevel - 1);
        }

        // For example, min 10, max 30, level 5 of 9 gives 10 + 20 * 0.5 = 20.
        return minDamage + (int)((maxDamage - minDamage) * calculatedLevel);      
    }
}

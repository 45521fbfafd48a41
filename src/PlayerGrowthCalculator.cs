/// <summary>
/// This is for computing the player's level from his total EXP, over the player level table
/// </summary>
public static class PlayerGrowthCalculator
{
	/// <summary>
	/// Total EXP the player needs to reach the level after this one
	/// </summary>
	/// <returns>The total exp.</returns>
	/// <param name="currentLevel">Current level.</param>
	public static int getTotalEXPToNextLevel(int currentLevel)
	{
		return (int)DBManager.Instance.GetPlayerExpToNext(currentLevel);
	}

	/// <summary>
	/// EXP of this level alone, from its first point to the next level
	/// </summary>
	/// <returns>The additional exp.</returns>
	/// <param name="currentLevel">Current level.</param>
	public static float getAdditionalEXPToNextLevel(int currentLevel)
	{
		return DBManager.Instance.GetPlayerExpToNext(currentLevel) - DBManager.Instance.GetPlayerExpToNext(currentLevel - 1);
	}

	/// <summary>
	/// Level with the share of the next one done, e.g. 7.4 is level 7 with 40% of its EXP
	/// </summary>
	/// <returns>The untrimmed level.</returns>
	/// <param name="totalEXP">Total EXP.</param>
	public static float getUntrimmedLevelFromTotalEXP(int totalEXP)
	{
		int level = 1;
		// The table stops rising after the top level, so the climb ends there, as it does for the
		// player's own level.
		while (getAdditionalEXPToNextLevel(level + 1) > 0 && totalEXP >= DBManager.Instance.GetPlayerExpToNext(level))
		{
			level++;
		}

		// Only at the top level can the EXP reach the end of the level.
		if (totalEXP >= DBManager.Instance.GetPlayerExpToNext(level))
		{
			return level;
		}

		return level + (totalEXP - DBManager.Instance.GetPlayerExpToNext(level - 1)) / getAdditionalEXPToNextLevel(level);
	}
}

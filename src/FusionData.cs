/// <summary>
/// Carries one fusion's outcome from FusionManager to the result view. It holds the base monster's
/// current and gained exp, its level and stat caps, the stat bonuses from materials and the rolled
/// success type.
/// </summary>
public class FusionData {

    public int currentEXP;
    public int additionalEXP;

	public int baseATK;
    public int maxATK;
    public int baseLUCK;

	public float baseSPD;
    public float maxSPD;

    public int baseHP;
    public int maxHP;

    public int additionalATK;
    public int additionalLUCK;
    public float additionalSPD;
    public int additionalHP;

    public int monsterID = Constants.defaultId;
    public FusionSuccessType successType = FusionSuccessType.Super;

    public int currentLevel = 1;
    public int maxLevel = 1;
    public int rarity = 1;
}

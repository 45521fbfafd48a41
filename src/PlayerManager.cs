/*
 * Holds scene references to the player's health, pawns and active-skill buttons, and passes skill
 * icon setup to the button at a given index.
 */
using UnityEngine;
using System.Collections.Generic;

using Boomlagoon.JSON;

public class PlayerManager : MonoBehaviour {

    public static PlayerManager Instance;

    public PlayerHealth playerHealth;

	public List<UIActiveSkillHelper> activeSkillButtonHelper;

    public List<PlayerPawn> playerPawns;

    void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// index must lie within activeSkillButtonHelper, or the list indexer throws.
    /// </summary>
    public void SetupActiveSkillUI(int index, int monsterId)
    {
        activeSkillButtonHelper[index].SetUiTexture(monsterId);
    }

    public void SetupActiveSkillUI(int index, string textureName)
    {
        activeSkillButtonHelper[index].SetUiTexture(textureName);
    }

    public void SetPawnAsSelected(int index)
    {
        //Deprecated
    }
}

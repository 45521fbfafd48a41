/*
 * Enables each object in itemToEnable, then disables each in itemToDisable, so an object listed in
 * both ends up disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndOfBattleObjectState : MonoBehaviour
{
    public List<GameObject> itemToEnable;
    public List<GameObject> itemToDisable;

    public void SetStates()
    {
        for (int i = 0; i < itemToEnable.Count; i++)
        {
            itemToEnable[i].SetActive(true);
        }

        for (int i = 0; i < itemToDisable.Count; i++)
        {
            itemToDisable[i].SetActive(false);
        }
    }
}

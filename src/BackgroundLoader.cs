/*
 * Sets the sprite of every renderer in bgRenderers to one sprite loaded from Resources. Awake does
 * this once at startup, and LoadBattleBackground can be called again later to repeat it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundLoader : MonoBehaviour
{
    public List<SpriteRenderer> bgRenderers;

    private void Awake()
    {
        LoadBattleBackground(1);
    }
    
    /// <summary>
    /// Changes all the battle background (left, right, middle).
    /// </summary>
    public void LoadBattleBackground(int index)
    {
        for (int i = 0; i < bgRenderers.Count; i++)
        {
            bgRenderers[i].sprite = Resources.Load<Sprite>("Backgrounds/texture_bckground_earth");
        }
    }
}

/*
 * A pooled battle item that restarts at level 1 each time it is enabled. While active, it
 * registers with BattleItemSpawnHelper and listens to TurnManager's ally skill-count event. Each
 * event counts a turn, and at the thresholds in turnToTransform the item levels up and changes
 * sprite. When the pawn whose turn it is touches it, UseItem runs: subclasses apply their effect
 * and base.UseItem deactivates the object, which unregisters it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleItemPickup : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer sprite;

    [SerializeField]
    protected BattleItemPickUpAnimHelper anim;

    protected int currentTransformLevel = 1;
    protected int currentTurn = 0;
    public int maxTransformLevel = 3;
    /// <summary>
    /// Entry k is the number of turns needed to go from level k+1 to level k+2. With {2, 3}, level
    /// 2 comes after 2 turns and level 3 after 3 more.
    /// </summary>
    public List<int> turnToTransform = new List<int>();
    public List<Sprite> spritesToTransform = new List<Sprite>();

	protected virtual void OnEnable()
    {
        anim.DoAppear();
        currentTransformLevel = 1;
        currentTurn = 0;
        sprite.sprite = spritesToTransform[currentTransformLevel - 1];
        BattleItemSpawnHelper.Instance.RegisterPickup(this);
        // Subscribing here and unsubscribing in OnDisable stops pooled, inactive copies from
        // counting turns.
        TurnManager.Instance.reduceAllyActiveSkillCountEvent += UpdateTurn;
    }

    protected virtual void OnDisable()
    {
        BattleItemSpawnHelper.Instance.DeregisterPickup(this);
        TurnManager.Instance.reduceAllyActiveSkillCountEvent -= UpdateTurn;
    }

    protected virtual void UpdateTurn()
    {
        // Once at maxTransformLevel, turns are no longer counted.
        if (currentTransformLevel == maxTransformLevel)
        { 
            return;
        }
        currentTurn++;
        if(currentTurn == turnToTransform[currentTransformLevel - 1])
        {
            currentTransformLevel++;
            currentTurn = 0; 
            UpdateItem();
        }
    }

    protected virtual void UpdateItem()
    {
        Debug.Log("Pickup Transform UP! Changing sprite...");
        anim.DoTransformUp();

        // Keeps the previous sprite when there are fewer sprites than levels.
        if (currentTransformLevel <= spritesToTransform.Count)
        {
            sprite.sprite = spritesToTransform[currentTransformLevel - 1];
        }
    }

    protected virtual void UseItem(PlayerPawn pawn)
    {
        // Deactivation triggers OnDisable, which deregisters the item and drops the turn
        // subscription.
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider c)
    {
        PlayerPawn pawn = c.GetComponent<PlayerPawn>();
        if (pawn == null)
            return;

        // Touches by a pawn whose turn it is not are ignored.
        if (!TurnManager.Instance.IsPlayerPawnTurn(pawn))
            return;

        UseItem(pawn);
        pawn.EnableItemPickupPE();
    }
}

/*
 * A boss shield that also carries its own WallDamageAttack. SetPawnProperties adds and configures
 * that attack and must run before the first enemy-turn event, since the attack reference is empty
 * until then. While enabled, the shield is registered with TurnManager. Each enemy-turn event
 * advances the attack, adds to TurnManager's enemy attack count when ReduceAttackTurnCount returns
 * true, and redraws the countdown.
 */
using UnityEngine;
using System.Collections.Generic;


public class WallDamageShieldPawn : ShieldPawn {
    // Update counter
    [SerializeField]
    List<TextMesh> enemyCountdown;

    bool isAlreadyIncreasedCD = false;

    WallDamageAttack attack;

    public void SetPawnProperties(int damage, Elements element, int turnToActive) {
        // Adds a new component on each call; the damage, countdown and element come from the
        // boss's quest data or its defaults.
        attack = gameObject.AddComponent<WallDamageAttack>();
        attack.SetAttackInfoDamage(damage);
        attack.SetAttackInfoTurnToActive(turnToActive);
        attack.SetElement(element);
        UpdateCountdownText();
    }

    protected override void OnEnable() {
        base.OnEnable();
        TurnManager.Instance.RegisterWallDamageShieldPawn(this);
        TurnManager.Instance.reduceEnemyAttackCountEvent += ReduceEnemyAttackCountEvent;
    }

    void OnDisable() {
        TurnManager.Instance.DeRegisterWallDamageShieldPawn(this);
        TurnManager.Instance.reduceEnemyAttackCountEvent -= ReduceEnemyAttackCountEvent;
    }

    protected void ReduceEnemyAttackCountEvent() {
        if (attack.ReduceAttackTurnCount()) {
            TurnManager.Instance.AddEnemyAttacksCount();
        }
        UpdateCountdownText();
    }

    public void UpdateCountdownText() {
        for (int i = 0; i < enemyCountdown.Count; i++) {
            // Only the first label shows the single attack's countdown; the rest are hidden.
            if (i < 1) {
                enemyCountdown[i].gameObject.SetActive(true);
                enemyCountdown[i].text = attack.attackInfo.countdownToActive.ToString();
            } else {
                enemyCountdown[i].gameObject.SetActive(false);
            }
        }
    }

    public override void Break() {
        ItemPoolManager.Instance.UseOffensiveShieldBreakEffect(transform.position);
        gameObject.SetActive(false);
        SoundManager.Instance.Play(SFX.ShieldBreak);
    }

    public void AddEnemyAttackCountdown(int amountToIncrease) {
        // Raises this attack's countdown and redraws the label.
        attack.IncreaseAttackTurnCount(amountToIncrease);
        UpdateCountdownText();
    }

    public bool IsAlreadyIncreasedCD {
        get {
            return this.isAlreadyIncreasedCD;
        }
        set {
            this.isAlreadyIncreasedCD = value;
        }
    }
}

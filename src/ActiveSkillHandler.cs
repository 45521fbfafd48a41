/*
 * Holds one pawn's active skill and its turn countdown. SetActiveSkill stores the owner and the
 * maximum, adds the skill component whose type name comes from the skill database, and configures
 * that component a frame later. Each ally-skill turn event then lowers the countdown toward zero,
 * and every change is pushed to the owner's countdown UI. Activate and UsedSkill forward to the
 * skill component and show or hide a per-element particle effect that is created once and then
 * reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActiveSkillHandler : MonoBehaviour {
    public PlayerPawn owner;
    public int maxCountdownToActive;
    public int countdownToActive;
    public BaseActiveSkill activeSkill;

    /// <summary>
    /// Effect prefabs that SetPE searches by name; only the first one whose name matches the
    /// owner's element is instantiated.
    /// </summary>
    public List<GameObject> activePE = new List<GameObject>();
    GameObject skillActivateEffect;

    private int skillId;

    void OnEnable() {
        TurnManager.Instance.reduceAllyActiveSkillCountEvent += ReduceCountdown;
    }

    void OnDisable() {
        TurnManager.Instance.reduceAllyActiveSkillCountEvent -= ReduceCountdown;
    }

    IEnumerator SetActiveSkillProperties() {
        yield return null;
        activeSkill.SetProperties(this.owner, skillId);
    }

    /// <summary>
    /// Called by the turn event; it stops at zero, so the countdown never goes negative.
    /// </summary>
    public void ReduceCountdown() {
        if(countdownToActive == 0) {
            return;
        }
        countdownToActive--;
        owner.UpdateActiveCountdownUi(countdownToActive);
    }

    /// <summary>
    /// Clamps at zero: with 2 left and an amount of 5, Max(0, -3) gives 0.
    /// </summary>
    public void ReduceCountdown(int amount) {
        if (countdownToActive == 0) {
            return;
        }
        countdownToActive = Mathf.Max(0, countdownToActive - amount);
        owner.UpdateActiveCountdownUi(countdownToActive);
    }

    public void ResetCountdown() {
        countdownToActive = maxCountdownToActive;
        owner.UpdateActiveCountdownUi(countdownToActive);
    }

    public void SetActiveSkill(PlayerPawn owner, int skillId, int maxCountdownToActive) {
        this.owner = owner;
        this.maxCountdownToActive = maxCountdownToActive;
        countdownToActive = maxCountdownToActive;
        this.skillId = skillId;
        this.owner.UpdateActiveCountdownUi(countdownToActive);

        // The component type is looked up by name: the database's skill info name with
        // "ActiveSkill" appended.
        activeSkill = gameObject.AddComponent(DBManager.Instance.GetActiveSkillInfoName(skillId)+"ActiveSkill") as BaseActiveSkill;
        
        // SetProperties runs on the next frame, after Unity has started the newly added component.
        StartCoroutine(SetActiveSkillProperties());
    }

    /// <summary>
    /// Deactivating or using the skill hides skillActivateEffect, if Activate(true) created one.
    /// </summary>
    public void Activate(bool isActiveSkillActivated) {
        if(isActiveSkillActivated) {
            activeSkill.ActivateSkill();
            SetPE(owner.pawnElement);
        } else {
            activeSkill.DeactivateSkill();
            if (skillActivateEffect != null) {
                skillActivateEffect.gameObject.SetActive(false);
            }
        }
    }

    public void UsedSkill() {
        activeSkill.UsedSkill();
        if (skillActivateEffect != null) {
            skillActivateEffect.gameObject.SetActive(false);
        }
    }

    public void InvalidateUi() {
        owner.UpdateActiveCountdownUi(countdownToActive);
    }

    void SetPE(Elements elem) {

        // Once the effect is created it is only shown again, so a later change of element does not
        // swap it.
        if (skillActivateEffect != null)
             {
            skillActivateEffect.gameObject.SetActive(true);
            return;
        }

        string peToActivate = string.Empty;

        if (elem == Elements.Darkness) {
            peToActivate = "SkillActivate(Darkness)";
        } else if (elem == Elements.Fire) {
            peToActivate = "SkillActivate(Fire)";
        } else if (elem == Elements.Light) {
            peToActivate = "SkillActivate(Light)";
        } else if (elem == Elements.Plant) {
            peToActivate = "SkillActivate(Plant)";
        } else if (elem == Elements.Water) {
            peToActivate = "SkillActivate(Water)";
        }

        int loopSize = activePE.Count;
        for (int i = 0; i < loopSize; i++) {
            if (activePE[i].name == peToActivate) {
                skillActivateEffect = (GameObject) Instantiate (activePE[i], this.transform.position, Quaternion.identity);
                // Parented to this object so the effect follows the pawn.
                skillActivateEffect.transform.parent = this.gameObject.transform;
                break;
            }
        }
    }
}

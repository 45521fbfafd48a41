/*
 * Defines the damage interface and a MonoBehaviour base for combatants that turns incoming hits
 * into health loss. The damage overloads chain from most to least detailed. The five-argument form
 * folds race and element skill bonuses into the damage and multiplier. The three-argument form
 * then applies the pawn's elemental matchup. The one-argument form shows the HUD number, plays the
 * hit animation and lowers health. Animation requests go either to the legacy Animation component
 * or to a PawnAnimHelper.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IDamageable<T, E, R> {
	void ApplyDamage(T damage);
	void ApplyDamage(int damage, Elements attackElement, double elementMultiplier);
	void ApplyDamage(int damage, Elements attackElement, double elementMultiplier, List<DmgMultiplier.RaceClass> raceSkillList, List<DmgMultiplier.ElementClass> elemSkillList);
}

// Represents a pawn. All pawns, including your character, etc. should inherit from it.
public class BasePawn : MonoBehaviour, IDamageable<int, Elements, Races> {
	public Races race;
	public Elements pawnElement;
	public int maxHealth;
	public SpriteRenderer spriteRenderer;
	public Animation anim;
	[SerializeField] protected PawnAnimHelper baseAnim;

	protected int monsterId = Constants.defaultId;
	public int health = 100;
	/// <summary>
	/// Read by GetElementAttackMultiplier: 1.25 when the attack element beats this pawn's element,
	/// 0.75 when this pawn resists it.
	/// </summary>
	private double weakerPawnElementDamageMultiplier = 1.25;
	private double strongerPawnElementDamageMultiplier = 0.75;

	/// <summary>
	/// Final step of every overload: shows the number on the battle HUD keyed by this object's
	/// instance id, plays the hit animation, then lowers health, never below 0.
	/// </summary>
	public virtual void ApplyDamage(int damage) {

		BattleHUDDamageManager.Instance.DoDamage(GetInstanceID(), damage, transform.position);
		PlayHitAnimation();
		health = Mathf.Max(0, health - damage);
	}

	/// <summary>
	/// Combines the pawn's elemental matchup with an extra multiplier that only counts when above
	/// 1.0. For example, 100 Water damage on a Fire pawn with 1.5 gives 1.25 × 1.5 = 1.875, and the
	/// (int) cast truncates the result to 187.
	/// </summary>
	public virtual void ApplyDamage(int damage, Elements attackElement, double elementMultiplier) {
		PlayHitAnimation();
		// Default damage is one (nuteral)
		double elementAttackMultiplier = GetElementAttackMultiplier(attackElement);
		if (elementMultiplier > 1.0) {
			elementAttackMultiplier *= elementMultiplier;
		}
		ApplyDamage((int)(damage * elementAttackMultiplier));
	}

	/// <summary>
	/// Form with no extra multiplier, so only the elemental matchup applies.
	/// </summary>
	public void ApplyDamage(int damage, Elements attackElement) { ApplyDamage(damage, attackElement, 1.0); }

	/// <summary>
	/// Both lists must be non-null because Count is read, and only the first matching entry in each
	/// is used. The race entry scales damage right away, while the element entry replaces the
	/// passed elementMultiplier rather than multiplying it. For example, 100 damage with a race
	/// multiplier of 1.5 becomes 150, and an element skill of 2.0 is then applied on top of the
	/// matchup.
	/// </summary>
	public virtual void ApplyDamage(int damage, Elements attackElement, double elementMultiplier, List<DmgMultiplier.RaceClass> raceSkillList, List<DmgMultiplier.ElementClass> elemSkillList) {
		PlayHitAnimation();
		//race skill
		for (int i = 0 ; i < raceSkillList.Count; i++) {
			if (raceSkillList[i].race == race) {
				Debug.Log("Dmg" + damage + " Multiplier : " + raceSkillList[i].multiplier);
				damage = (int)(damage * raceSkillList[i].multiplier);
				Debug.Log("Extra dmg against race. Total : " + damage);
				break;
			}
		}
		//elem skill
		for (int i = 0 ; i < elemSkillList.Count; i++) {
			if (elemSkillList[i].element == pawnElement) {
				elementMultiplier = elemSkillList[i].multiplier;
				Debug.Log("Element Multiplier" + elementMultiplier);
				break;
			}
		}

		ApplyDamage(damage, attackElement, elementMultiplier);

	}

	/// <summary>
	/// Fire, Water and Plant form a cycle: Water beats Fire, Plant beats Water and Fire beats
	/// Plant, with the weak side taking 1.25 and the resisting side 0.75. Darkness and Light each
	/// take 1.25 from the other and resist nothing. Every other pairing is neutral at 1.0.
	/// </summary>
	protected double GetElementAttackMultiplier(Elements attackElement) {
		if (pawnElement == Elements.None) {
			return 1.0;
		} else if (pawnElement == Elements.Fire) {
			if (attackElement == Elements.Water) {
				return weakerPawnElementDamageMultiplier;
			} else if (attackElement == Elements.Plant) {
				return strongerPawnElementDamageMultiplier;
			}
			return 1.0;
		} else if (pawnElement == Elements.Water) {
			if (attackElement == Elements.Plant) {
				return weakerPawnElementDamageMultiplier;
			} else if (attackElement == Elements.Fire) {
				return strongerPawnElementDamageMultiplier;
			}
			return 1.0;
		} else if (pawnElement == Elements.Plant) {
			if (attackElement == Elements.Fire) {
				return weakerPawnElementDamageMultiplier;
			} else if (attackElement == Elements.Water) {
				return strongerPawnElementDamageMultiplier;
			}
			return 1.0;
		} else if (pawnElement == Elements.Darkness) {
			if (attackElement == Elements.Light) {
				return weakerPawnElementDamageMultiplier;
			}
			return 1.0;
		} else if (pawnElement == Elements.Light) {
			if (attackElement == Elements.Darkness) {
				return weakerPawnElementDamageMultiplier;
			}
			return 1.0;
		} else {
			return 1.0;
		}
	}


	/// <summary>
	/// Plays a named clip on the legacy Animation component, separate from the PawnAnimHelper used
	/// by the methods below.
	/// </summary>
	protected void PlayAnimation(string animName) {
		anim.Play(animName);
	}

	public virtual void PlayAttackAnimation() {
		baseAnim.DoAttack();
	}

	public virtual void PlayIdleAnimation() {
		baseAnim.DoFloat();
	}

	public virtual void PlayHitAnimation() {
		baseAnim.DoHit();
	}




}

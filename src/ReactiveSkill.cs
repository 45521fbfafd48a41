using UnityEngine;
using System.Collections;

/// <summary>
/// Fires a reactive attack at most once between ally skill count reductions. Each firing extends
/// the turn timer by the attack's length.
/// </summary>
public class ReactiveSkill : MonoBehaviour
{
	private bool hasSkillActivated;
	public BaseAttack reactiveAttack;
	private float delayTimer;

	private void Start()
	{
		TurnManager.Instance.reduceAllyActiveSkillCountEvent += this.ResetActivatedSkill;
	}

	public void SetExternalAttackMultiplier(float attackMultiplier)
	{
		this.reactiveAttack.SetExternalAttackMultiplier(attackMultiplier);
	}
	
	void ResetActivatedSkill ()
	{
		this.hasSkillActivated = false;
	}

	public void SetReactiveSkill(int attackId, int attackLevel, int attackDamage, Elements element)
	{
		this.reactiveAttack.SetupAttackInfo(attackId);
		this.reactiveAttack.SetAttackInfoDamage(attackDamage);
		this.reactiveAttack.SetElement(element);
		StartCoroutine(this.SetDelayTimer());
	}

	public void SetReactiveSkill(int attackId, int attackLevel, int attackDamage, Elements element, int objLayer)
	{
		reactiveAttack.AssignLayer(objLayer);
		SetReactiveSkill(attackId, attackLevel, attackDamage, element);
	}

	/// <summary>
	/// Computed one frame after the attack info is set. The delay is lifetime + gap * (shots - 1);
	/// for example, 1.0 + 0.2 * (3 - 1) = 1.4 s. Until then delayTimer holds its previous value.
	/// </summary>
	IEnumerator SetDelayTimer()
	{
		yield return null;
		this.delayTimer = this.reactiveAttack.attackInfo.bulletLifetime + this.reactiveAttack.attackInfo.delayBetweenShots * (this.reactiveAttack.attackInfo.totalShot - 1);
	}

	public void TriggerReactiveSkill()
	{
		if (this.hasSkillActivated)
			return;

		this.hasSkillActivated = true;

		// Set reactive timer
		this.reactiveAttack.Attack();
		// Add delay to player's overall turn timer.
		TurnManager.Instance.AddToAdditionalTimer(delayTimer);
	}

	/// <summary>
	/// Forces the trigger reactive skill.
	/// Used for the reactive stage skill only.
	/// </summary>
	public void ForceTriggerReactiveSkill()
	{
		// Set reactive timer
		this.reactiveAttack.Attack();
		// Add delay to player's overall turn timer.
		TurnManager.Instance.AddToAdditionalTimer(delayTimer);
	}
}

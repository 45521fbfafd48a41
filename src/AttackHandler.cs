/*
 * Builds a pawn's attacks from JSON and steps their countdowns each turn, reporting attacks that
 * fire to TurnManager. Attacks are components added to this GameObject. They are destroyed and the
 * list cleared when the object is disabled.
 */
using Boomlagoon.JSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
	
public class AttackHandler : MonoBehaviour
{
	public int currentIsAttackingCount;
	public List<BaseAttack> attacks = new List<BaseAttack>();
	
	void OnDisable()
	{
		currentIsAttackingCount = 0;
		
		for (int i = 0; i < attacks.Count; i++)
		{
			Destroy(attacks[i]);
		}
		
		attacks.Clear();
	}

	/// <summary>
	/// Uses attacks[i] to address the component just added, so the list must be empty on entry. An
	/// attack_id of -1 creates a WallDamageAttack and skips SetupAttackInfo.
	/// </summary>
	public void SetupAttacks(JSONArray data, Elements pawnElement){
		for(int i = 0; i < data.Length; i++){
			if((int)data[i].Obj["attack_id"].Number == -1){
				attacks.Add(gameObject.AddComponent<WallDamageAttack>());
			}else{
				attacks.Add(gameObject.AddComponent<BaseAttack>());
				attacks[i].SetupAttackInfo((int)data[i].Obj["attack_id"].Number);	
			}
			
			attacks[i].SetAttackInfoDamage((int)data[i].Obj["attack_damage"].Number);
			attacks[i].SetAttackInfoTurnToActive((int)data[i].Obj["attack_countdown"].Number);
			attacks[i].SetElement(pawnElement);
		}
	}
	
	public void IncreaseAttackCountdown(int amountToIncrease){
		for(int i = 0; i < attacks.Count; i++){
			attacks[i].IncreaseAttackTurnCount(amountToIncrease);
		}
	}
	
	/// <summary>
	/// Staggers this pawn's animation by the number of pawns already attacking: with 3 it waits
	/// 1.05 seconds.
	/// </summary>
	IEnumerator PlayAttackingAnimation(){
		yield return new WaitForSeconds(TurnManager.Instance.totalEnemyAttacking * .35f);
		GetComponent<BasePawn>().PlayAttackAnimation();
	}
	
	/// <summary>
	/// Registers each attack that fires as an enemy attack. The pawn is counted once as attacking,
	/// however many of its attacks fire, and the method returns whether any fired.
	/// </summary>
	public bool ReduceAttackTurnCount(){
		currentIsAttackingCount = 0;
		for(int i = 0; i < attacks.Count; i++){
			if(attacks[i].ReduceAttackTurnCount()){
				TurnManager.Instance.AddEnemyAttacksCount();
				currentIsAttackingCount ++;
			}
		}
		
		if(currentIsAttackingCount > 0){
			TurnManager.Instance.AddTotalEnemyAttacking();
			return true;
		}
		return false;
	}
}

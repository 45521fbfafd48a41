/*
 * Applies a burst of hits to one enemy pawn, each with a hit effect at a random spot. It can end
 * with one configured BaseAttack. SetupEnemy and SetupAttack must run before StartAttack, which
 * reserves the expected duration on TurnManager's timer and then runs the sequence as a coroutine.
 * The object deactivates itself when the sequence ends or the enemy's health drops to zero.
 */
using UnityEngine;
using System.Collections;

public class AutonomousAttack : MonoBehaviour 
{
	private BasePawn enemyPawn;
	private Elements element;
	
	public BaseAttack attack;
	
	private int attackDamage;
	private int totalAttack;
	private float delayBetweenAttacks;
	private int lastAttackId;
	
	public void SetupEnemy(BasePawn enemyPawn, Vector3 position){
		this.enemyPawn = enemyPawn;
		transform.position = position;
	}
	
	public void StartAttack(Vector3 pos, Vector3 size){
		
		// Time reserved is delay times hit count, plus delayBetweenShots plus totalShot when a
		// final attack is set. For example, 5 hits at 0.2 s reserve 1.0 s before any final attack.
		// This matches the waits in HandleAttack.
		TurnManager.Instance.AddToAdditionalTimer((delayBetweenAttacks * totalAttack) + (lastAttackId != Constants.defaultId ? attack.attackInfo.delayBetweenShots + attack.attackInfo.totalShot : 0f)); 
		StartCoroutine(HandleAttack(pos, size));
	}
	
	public void SetupAttack(int attackDamage, int totalAttack, float delayBetweenAttacks, Elements element, int lastAttackId, int layer, string tag){
		gameObject.tag = tag;
		gameObject.layer = layer;
		this.attackDamage = attackDamage;
		this.element = element;
		this.totalAttack = totalAttack;
		this.delayBetweenAttacks = delayBetweenAttacks;
		this.lastAttackId = lastAttackId;
		
		// The final attack is only configured when lastAttackId is not the default id. The same
		// check gates it in StartAttack and HandleAttack.
		if(lastAttackId != Constants.defaultId){
			attack.SetupAttackInfo(lastAttackId);
			attack.SetAttackInfoDamage(attackDamage);
			attack.SetElement(element);
		}
	}
	
	IEnumerator HandleAttack(Vector3 pos, Vector3 size){
		WaitForSeconds waitBetweenAttacks = new WaitForSeconds(delayBetweenAttacks);
		for(int i = 0; i < totalAttack; i++){
			
			enemyPawn.ApplyDamage(attackDamage, element, 1.0f);
			
			BattleManager.Instance.AddCombo();
			
			// Effect positions are drawn from a box of the given size centred on pos.
			float xSize = size.x/2;
			float ySize = size.y/2;
			
			Vector3 toBeAddedPos = Vector3.zero;
			
			toBeAddedPos.x = Random.Range(-xSize, xSize);
			toBeAddedPos.y = Random.Range(-ySize, ySize);
			
			Vector3 randPos = pos + toBeAddedPos;
			
			ItemPoolManager.Instance.UseChainBlowEffect(randPos);
			
			yield return waitBetweenAttacks;
			
			// Health is checked only after the wait, so the hit that kills still gets its combo
			// and effect. The final attack is then skipped.
			if(enemyPawn.health <= 0){
				gameObject.SetActive(false);
				yield break;
			}
		}
		
		if(lastAttackId != Constants.defaultId){
			enemyPawn.PlayAttackAnimation();
			attack.Attack();
			
			BattleManager.Instance.AddCombo();
			
			// Waits the same amount StartAttack added for the final attack before deactivating.
			yield return new WaitForSeconds(attack.attackInfo.delayBetweenShots + attack.attackInfo.totalShot);
		}
		
		gameObject.SetActive(false);
	}
}

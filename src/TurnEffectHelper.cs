/*
 * Singleton that shows the next-turn or enemy-turn object for its animation clip length plus half
 * a second, then hides it. The waits are built once in Start from the clip lengths and reused by
 * every call.
 */
using UnityEngine;
using System.Collections;

public class TurnEffectHelper : MonoBehaviour {
	public static TurnEffectHelper Instance;

	public GameObject nextTurnGO;
	public GameObject enemyTurnGO;

	private WaitForSeconds nextTurnWfs;
	private WaitForSeconds enemyTurnWfs;

	private void Awake() {
		if (TurnEffectHelper.Instance != null) {
			// Destroys only this duplicate component, leaving its GameObject in place.
			Destroy(this);
			return;
		}

		TurnEffectHelper.Instance = this;
	}

	private void Start() {
		Debug.Log("Next turn anim length " + nextTurnGO.animation.clip.length);
		Debug.Log("Enemy turn anim length " + enemyTurnGO.animation.clip.length);
		nextTurnWfs = new WaitForSeconds(nextTurnGO.animation.clip.length + 0.5f);
		enemyTurnWfs = new WaitForSeconds(enemyTurnGO.animation.clip.length + 0.5f);
	}

	private IEnumerator HandleNextTurnEffects() {
		nextTurnGO.SetActive(true);
		
		yield return nextTurnWfs;
		
		nextTurnGO.SetActive(false);

	}

	public void ShowNextTurn() {
		// Each call starts its own coroutine, so with overlapping calls the object is hidden when
		// the earliest wait ends.
		StartCoroutine(HandleNextTurnEffects());
	}

	private IEnumerator HandleEnemyTurnEffects() {
		enemyTurnGO.SetActive(true);
		
		yield return enemyTurnWfs;
		
		enemyTurnGO.SetActive(false);
	}

	public void ShowEnemyTurn() {
		StartCoroutine(HandleEnemyTurnEffects());
	}
}

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the turns of a round: one ally shoots, then every enemy counts its attacks down, and so on
/// until no enemy is left. Allies take turns in party order; the turn count picks the ally, so
/// with 4 allies turn 5 belongs to the second one.
/// </summary>
public class TurnManager : MonoBehaviour {

	public static TurnManager Instance;

	/// <summary>
	/// Raised at the start of every player turn, after the turn count has moved on.
	/// </summary>
	public event Action reduceAllyActiveSkillCountEvent;

	/// <summary>
	/// Raised once per enemy turn; every enemy ticks its attack countdowns on it.
	/// </summary>
	public event Action reduceEnemyAttackCountEvent;

	public List<EnemyPawn> enemyPawns = new List<EnemyPawn>();
	public List<WallDamageShieldPawn> wallDamageShieldPawns = new List<WallDamageShieldPawn>();

	/// <summary>
	/// Set by InputEvents when it wakes.
	/// </summary>
	[NonSerialized]
	public InputEvents inputEvents;

	/// <summary>
	/// Enemies attacking in this enemy turn. Each one waits 0.35 s per enemy before it, so the
	/// attacks come one after another.
	/// </summary>
	public int totalEnemyAttacking;

	public float enemyTurnDelay = 1.0f;

	protected int turnCount = 0;

	/// <summary>
	/// Attacks still running in this enemy turn; the turn ends when it is back to 0.
	/// </summary>
	protected int enemyAttacksCount = 0;

	/// <summary>
	/// Seconds that effects set off by a shot (deaths, drops, reactive skills, strikes) still need.
	/// It counts down on its own; a turn ends only when it has run out.
	/// </summary>
	protected float additionalTimer = 0f;

	protected bool hasPlayerDoShot = false;
	protected bool isWaitingForShot = false;

	protected virtual void Awake() {
		Instance = this;
	}

	void Update() {
		if (additionalTimer > 0f) {
			additionalTimer -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Turns go on until the round has no enemy left, then the battle manager takes over. A lost
	/// battle stops the turns.
	/// </summary>
	public IEnumerator StartRound() {
		while (true) {
			yield return StartCoroutine(PlayerTurn());

			if (enemyPawns.Count == 0) {
				break;
			}

			if (PlayerHealth.Instance.IsDead()) {
				yield return StartCoroutine(BattleManager.Instance.WaitForRevive());
				if (BattleManager.Instance.IsBattleLost()) {
					yield break;
				}
			}

			yield return StartCoroutine(EnemyTurn());

			if (PlayerHealth.Instance.IsDead()) {
				yield return StartCoroutine(BattleManager.Instance.WaitForRevive());
				if (BattleManager.Instance.IsBattleLost()) {
					yield break;
				}
			}

			UpdateTurnCount();
		}

		BattleManager.Instance.RoundCleared();
	}

	/// <summary>
	/// The ally whose turn it is gets the input. The turn is over once the shot was made, every
	/// ally has come to rest (a hit ally is pushed too) and the effects it set off have played out.
	/// </summary>
	protected virtual IEnumerator PlayerTurn() {
		PlayerPawn pawn = GetCurrentPlayerPawn();
		hasPlayerDoShot = false;

		if (reduceAllyActiveSkillCountEvent != null) {
			reduceAllyActiveSkillCountEvent();
		}

		BattleItemSpawnHelper.Instance.SpawnItem();
		TurnEffectHelper.Instance.ShowNextTurn();

		Debug.Log("Player turn " + turnCount + ": " + pawn.name);

		inputEvents.SetCurrentPlayerMonster(pawn.gameObject);
		// An immobilized ally reports its shot at once and the turn passes.
		pawn.PlaySelectedAnim();

		isWaitingForShot = true;
		inputEvents.SetCanMove(!hasPlayerDoShot);

		while (!hasPlayerDoShot) {
			yield return null;
		}

		isWaitingForShot = false;
		inputEvents.SetCanMove(false);

		while (IsAnyPlayerPawnMoving() || additionalTimer > 0f) {
			yield return null;
		}

		if (pawn.IsImmobilized) {
			pawn.PlayDeSelectedAnim();
		}

		BattleManager.Instance.ShotEnded();
	}

	/// <summary>
	/// The enemy turn is over when every attack set off has finished and the timer has run out.
	/// </summary>
	protected virtual IEnumerator EnemyTurn() {
		totalEnemyAttacking = 0;
		enemyAttacksCount = 0;

		TurnEffectHelper.Instance.ShowEnemyTurn();

		yield return new WaitForSeconds(enemyTurnDelay);

		Debug.Log("Enemy turn " + turnCount);

		if (reduceEnemyAttackCountEvent != null) {
			reduceEnemyAttackCountEvent();
		}

		yield return null;

		while (enemyAttacksCount > 0 || additionalTimer > 0f) {
			yield return null;
		}
	}

	bool IsAnyPlayerPawnMoving() {
		List<PlayerPawn> pawns = GetAllPlayerPawns();
		for (int i = 0; i < pawns.Count; i++) {
			if (pawns[i].rigidbody.velocity.magnitude > 0f) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The next ally's turn. Called after each enemy turn and between rounds.
	/// </summary>
	public void UpdateTurnCount() {
		turnCount++;
	}

	public int GetCurrentTurnCount() {
		return turnCount;
	}

	public List<PlayerPawn> GetAllPlayerPawns() {
		return PlayerManager.Instance.playerPawns;
	}

	public PlayerPawn GetCurrentPlayerPawn() {
		List<PlayerPawn> pawns = GetAllPlayerPawns();
		return pawns[turnCount % pawns.Count];
	}

	public bool IsPlayerPawnTurn(PlayerPawn p) {
		return GetCurrentPlayerPawn() == p;
	}

	/// <summary>
	/// Busy unless the current ally is waiting to be aimed; skill buttons are ignored meanwhile.
	/// </summary>
	public bool IsStageBusy() {
		return !isWaitingForShot || !inputEvents.canMove;
	}

	public void SetHasPlayerDoShot() {
		hasPlayerDoShot = true;
	}

	public void AddToAdditionalTimer(float seconds) {
		additionalTimer = Mathf.Max(additionalTimer, 0f) + seconds;
	}

	public void AddEnemyAttacksCount() {
		enemyAttacksCount++;
	}

	public void AddTotalEnemyAttacking() {
		totalEnemyAttacking++;
	}

	public void ReduceEnemyIsAttackingCount() {
		enemyAttacksCount--;
	}

	public void RegisterEnemyPawn(EnemyPawn p) {
		enemyPawns.Add(p);
	}

	public void DeRegisterEnemyPawn(EnemyPawn p) {
		enemyPawns.Remove(p);
	}

	public void RegisterWallDamageShieldPawn(WallDamageShieldPawn p) {
		wallDamageShieldPawns.Add(p);
	}

	public void DeRegisterWallDamageShieldPawn(WallDamageShieldPawn p) {
		wallDamageShieldPawns.Remove(p);
	}

	public void ShowAllWeaknessesOnBoss() {
		for (int i = 0; i < enemyPawns.Count; i++) {
			enemyPawns[i].ShowAllWeakness();
		}
	}

	public void HideAllWeaknessesOnBoss() {
		for (int i = 0; i < enemyPawns.Count; i++) {
			enemyPawns[i].HideAllWeakness();
		}
	}
}

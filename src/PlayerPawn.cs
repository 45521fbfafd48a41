/*
 * Runs one ally ball in a turn-based launch battle. SetupPawn or SetupHelperPawn first turns
 * monster data into speed, health, attack and skills and passes them to the two attack components,
 * the reactive skill, the active-skill handler and the passive-skill handler. When the player
 * selects the pawn and releases, Shoot launches it. Update and FixedUpdate detect when it has
 * slowed down and call ResetPawnStatus, which returns it to its resting layer and attack state and
 * switches off whatever skill helpers ran. TurnManager events consume an activated skill and count
 * down each temporary speed, damage, mitigation and immobility effect until it resets to its
 * neutral value.
 */
using UnityEngine;
using Boomlagoon.JSON;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Carries two attack components: the trigger is armed for penetrating shots and the collider for
/// all others. Both get the same attack value, and both get every multiplier except ally bounce.
/// </summary>
public class PlayerPawn : BasePawn {
	/// <summary>
	/// Its sphere radius is set in setup to 0.75 of the ally body radius; it stays disabled while
	/// the pawn rests and is enabled on every shot.
	/// </summary>
	public PlayerTriggerAttack attackTrigger;
	public PlayerColliderAttack attackCollider;

	public ReactiveSkill reactiveSkill;
	public ActiveSkillHandler activeSkill;
	public PassiveSkillHandler passiveSkill;

	/// <summary>
	/// Set by ActiveSkillButtonPressed and consumed by CheckActiveSkill on the next turn event,
	/// which marks the skill used and restarts its countdown.
	/// </summary>
	public bool isActiveSkillActivated = false;

	/// <summary>
	/// Comes from the monster's launch_type containing "penetrate"; it decides which attack
	/// component is armed and whether the pawn moves to the "PlayerPenetrate" layer.
	/// </summary>
	private bool isPenetrate = false;
	public bool IsPenetrate {
		get { return isPenetrate; }
	}

	/// <summary>
	/// Counts down only on this pawn's own turn; at zero the velocity multiplier returns to 1.
	/// </summary>
	public int velocityModifiedTurn = 0;

	/// <summary>
	/// A fraction of incoming damage removed; ApplyDamage uses the larger of this and the external
	/// fraction, so they do not add up.
	/// </summary>
	public float damageMitigatedPercentage = 0;
	/// <summary>
	/// Unlike the speed and damage counters, this one ticks on every player-turn event, whether or
	/// not it is this pawn's turn.
	/// </summary>
	public int damageMitigatedTurn = 0;
	public int damageModifiedTurn = 0;

	public float externalDamageMitigatedPercentage = 0;
	public int externalDamageMitigatedTurnActive = 0;

	//chain blow
	private bool isSkillChainBlowActive = false;
	/// <summary>
	/// The chain blow, heal, affector and strike helpers are enabled on shoot only while their
	/// matching flag is set, and are all disabled again when the pawn stops.
	/// </summary>
	public ChainBlowHelper chainBlowActiveSkillHelper;

	//heal a bit when launched
	private bool isSkillHealActive = false;
	public HealPlayerHelper healActiveSkillHelper;

	//increase/decrease speed or damage for a few turns
	private bool isAffectorActive = false;
	public PawnPropertiesAffector propertiesAffector;

	//laser shot
	private bool isLaserShotActive = false;

	//quad attack
	private bool isStrikeActive = false;
	public StrikeHelper strikeActiveSkillHelper;

	/// <summary>
	/// Both external counters tick only on this pawn's own turn.
	/// </summary>
	public int externalDamageModifierTurnActive = 0;
	public int externalSpeedModifierTurnActive = 0;

	/// <summary>
	/// While above zero, selecting the pawn reports the shot as done and Shoot returns before
	/// launching.
	/// </summary>
	public int immobilityTurnActive = 0;
	public bool IsImmobilized {
		get { return immobilityTurnActive > 0; }
	}

	private bool isDmgMultiplierSkill = false;
	public bool IsDmgMultiplierSkill {
		get { return isDmgMultiplierSkill; }
		set { isDmgMultiplierSkill = value; }
	}

	private bool isAntiGravity = false;
	public bool IsAntiGravity {
		get { return isAntiGravity; }
		set { isAntiGravity = value; }
	}

	private bool isEnemyAttackCountdownIncreaseSkillActive = false;

	private bool isWallHitModifierActive = false;

	/// <summary>
	/// Set on every shot and cleared by CheckActiveSkill; while set, the skill button can no longer
	/// change the activation.
	/// </summary>
	private bool hasBeenShot = false;
	public UIActiveSkillHelper activeSkillUi;

	[SerializeField]
	private ActiveSkillCinematicsHelper activeSkillAnim;
	[SerializeField]
	private PawnBuffIconHelper buffIconHelper;
	[SerializeField]
	private PawnNegativeStatusIconHelper negativeStatusIconHelper;

	[SerializeField]
	public float linearDragForce = 2.6f;

	public float speedMultiplier = 0.5f;
	public float initialVelocity = 10f;
	public float velocityModifier = 1f;
	/// <summary>
	/// Seconds after launch before TimerToApplyDrag restores linearDragForce.
	/// </summary>
	public float durationAfterShotToApplyDrag = 1.1f;
	/// <summary>
	/// Update resets the pawn once its speed is above 0 and at or below this value.
	/// </summary>
	private float velocityMagnitudeDeadZone = 1.5f;

	/// <summary>
	/// Base attack computed in setup; GetAttackDamage returns it without any modifier applied.
	/// </summary>
	private int attackDamage = 10;
	public float damageModifier = 1f;

	public float externalDamageModifier = 1f;
	public float externalSpeedModifier = 1f;

	public int activeSkillId;
	public int activeSkillCountdown;
	public int activeSkillMaxCountdown;

	public int reactiveSkillId;
	public int reactiveSkillDamage;

	public Animation fieldAnim;
	public GameObject onReleasedAtkPE;
	public GameObject onPickupItemPE;

	/// <summary>
	/// Fills in the sprite renderer and reactive skill if they were not assigned;
	/// propertiesAffector has no such lookup, so it has to be set before Awake runs.
	/// </summary>
	private void Awake() {
		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}

		if (reactiveSkill == null) {
			reactiveSkill = GetComponent<ReactiveSkill>();
		}

		propertiesAffector.SetupOwner(this);
	}

	/// <summary>
	/// The subscriptions are paired with OnDisable, so a disabled pawn stops receiving turn events.
	/// </summary>
	private void OnEnable() {
		TurnManager.Instance.reduceAllyActiveSkillCountEvent += OnPlayerTurn;
		TurnManager.Instance.reduceEnemyAttackCountEvent += OnEnemyTurn;
	}

	private void OnDisable() {
		TurnManager.Instance.reduceAllyActiveSkillCountEvent -= OnPlayerTurn;
		TurnManager.Instance.reduceEnemyAttackCountEvent -= OnEnemyTurn;
	}

	/// <summary>
	/// Example: drag brings a moving pawn down to 1.4; being at or below 1.5, it is deselected and
	/// reset, and the velocity is zeroed, so the check does not fire again on later frames.
	/// </summary>
	private void Update() {
		if (rigidbody.velocity.magnitude > 0) {
			if (rigidbody.velocity.magnitude <= velocityMagnitudeDeadZone) {
				PlayDeSelectedAnim();
				ResetPawnStatus();
			}
		}
	}

	/// <summary>
	/// Restores the resting state after a shot: the "Player" layer replaces "PlayerPenetrate",
	/// neither component can attack, the body collider is on and the trigger is off.
	/// </summary>
	private void ResetPawnStatus() {
		rigidbody.velocity = Vector3.zero;
		gameObject.layer = LayerMask.NameToLayer("Player");
		attackCollider.canAttack = false;
		attackTrigger.canAttack = false;
		attackCollider.GetComponent<Collider>().enabled = true;
		attackTrigger.GetComponent<Collider>().enabled = false;
		// Clears every active skill flag and its helper objects, so nothing carries over into the
		// next shot; an active strike keeps its helper for its attack duration first.
		StartCoroutine(HandleActiveSkillStateOnPawnStop());
	}

	/// <summary>
	/// With no activated skill this coroutine finishes in the same frame it starts, since the only
	/// yield is for an active strike.
	/// </summary>
	private IEnumerator HandleActiveSkillStateOnPawnStop() {
		if (isActiveSkillActivated) {
			ActiveSkillActivationOnPawnStop();
			if (isStrikeActive) {
				yield return new WaitForSeconds(strikeActiveSkillHelper.AttackDuration);
			}
		}
		ActiveSkillDeactivationOnPawnStop();
	}

	/// <summary>
	/// Stops the pawn below 0.2, a range inside the Update dead zone; unlike Update, StopPawn also
	/// puts drag back.
	/// </summary>
	private void FixedUpdate() {
		if (this.rigidbody.velocity.magnitude < .2f) {
			if (this.rigidbody.velocity.magnitude > 0) {
				StopPawn();
			}
		}
	}

	/// <summary>
	/// Both turn events call CheckActiveSkill, so an activated skill is consumed by whichever
	/// arrives first and the second call only clears hasBeenShot.
	/// </summary>
	private void OnEnemyTurn() {
		CheckActiveSkill();
		OnEnemyTurnActiveEffectsCountdown();
	}

	private void OnEnemyTurnActiveEffectsCountdown() {
	}

	private void OnPlayerTurn() {
		CheckActiveSkill();
		OnPlayerTurnActiveEffectsCountdown();
		ToggleSkillNotifyAnim();
	}

	/// <summary>
	/// Highlights the charged-skill image only on the pawn whose turn comes next. Example: a turn
	/// count of 4 with 3 allies gives (4 + 1) % 3 = 2, so only allies[2] animates.
	/// </summary>
	private void ToggleSkillNotifyAnim() {
		GameObject fullyChargedSkillImage = activeSkillUi.fullyChargeGO;
		int currentTurn = TurnManager.Instance.GetCurrentTurnCount() + 1;
		List<PlayerPawn> allies = TurnManager.Instance.GetAllPlayerPawns();
		int allyCount = allies.Count;
		int playerTurn = currentTurn % allyCount;
		if (this == allies[playerTurn]) {
			fullyChargedSkillImage.transform.FindChild("Animation").GetComponent<Animation>().enabled = true;
		}
		else {
			fullyChargedSkillImage.transform.FindChild("Animation").GetComponent<Animation>().enabled = false;
		}
	}

	/// <summary>
	/// The two mitigation counters tick for every pawn on each player turn; the others tick only
	/// when TurnManager reports it is this pawn's turn. A counter resets its effect only when it
	/// goes from 1 to 0, so a turn count of 0 never triggers a reset.
	/// </summary>
	private void OnPlayerTurnActiveEffectsCountdown() {
		if (damageMitigatedTurn > 0) {
			damageMitigatedTurn -= 1;
			if (damageMitigatedTurn == 0) {
				ResetDamageMitigationPercentage();
			}
		}

		if (externalDamageMitigatedTurnActive > 0) {
			externalDamageMitigatedTurnActive -= 1;
			if (externalDamageMitigatedTurnActive == 0) {
				ResetExternalDamageMitigationPercentage();
			}
		}

		if (TurnManager.Instance.IsPlayerPawnTurn(this)) {
			if (externalSpeedModifierTurnActive > 0) {
				externalSpeedModifierTurnActive -= 1;
				if (externalSpeedModifierTurnActive == 0) {
					ResetExternalSpeedModifier();
				}
			}

			if (externalDamageModifierTurnActive > 0) {
				externalDamageModifierTurnActive -= 1;
				if (externalDamageModifierTurnActive == 0) {
					ResetExternalDamageModifier();
				}
			}

			if (damageModifiedTurn > 0) {
				damageModifiedTurn -= 1;
				if (damageModifiedTurn == 0) {
					ResetDamageModifier();
				}
			}
			
			if (velocityModifiedTurn > 0) {
				velocityModifiedTurn -= 1;
				if (velocityModifiedTurn == 0) {
					ResetVelocityModifier();
				}
			}

			// Each of the pawn's own turns removes one immobile turn, and the status icon expires
			// when the count reaches zero.
			if (immobilityTurnActive > 0) {
				Debug.Log("Supposed to skip from being immobilized!");
				immobilityTurnActive -= 1;
				if (immobilityTurnActive == 0) {
					negativeStatusIconHelper.Expire();
				}
			}
		}
	}

	/// <summary>
	/// Looks up the monster by id, then derives speed, health, attack and reactive damage from base
	/// and max values, the current level and the max level for the monster's rarity, adding the
	/// ally's extra stats. Returns the monster id.
	/// </summary>
	public int SetupPawn(JSONObject allyUniqueData) {
		JSONObject monsterData = DBManager.Instance.GetMonsterData((int)allyUniqueData["monster_id"].Number);

		isPenetrate = monsterData["launch_type"].Str.ToLower().Contains("penetrate");
		initialVelocity = MonsterGrowthCalculator.getImprovedBaseSPD((float)monsterData["base_speed"].Number, (float)monsterData["max_speed"].Number, (int)allyUniqueData["current_level"].Number, DBManager.Instance.GetMaxPlayerMonsterLevelFromRank((int)monsterData["rarity"].Number)) + (float)allyUniqueData["extra_speed"].Number;

		// Maps raw speed onto a curve that rises toward 100 without reaching it. Example: raw 50
		// gives 1.5^-1 ≈ 0.667, so (1 − 0.667) × 100 ≈ 33.3; raw 0 gives 0.
		initialVelocity = (1f - Mathf.Pow(1.5f, -.02f * (initialVelocity))) * 100f;

		Texture2D monsterBallSprite = AssetBundleManager.Instance.GetBattleMonsterBall((int)allyUniqueData["monster_id"].Number);
		// Builds the sprite from the whole texture with a centred pivot and the pixels-per-unit
		// for ball images.
		spriteRenderer.sprite = Sprite.Create(monsterBallSprite, new Rect(0, 0, monsterBallSprite.width, monsterBallSprite.height), new Vector2(.5f, .5f), AssetConstants.PixelToUnits(MonsterImageType.Ball));

		pawnElement = DBManager.Instance.ParseElementFromString(monsterData["element"].Str);
		race = DBManager.Instance.ParseRaceFromString(monsterData["race_en"].Str);

		health = MonsterGrowthCalculator.getImprovedBaseHP((int)monsterData["base_hp"].Number, (int)monsterData["max_hp"].Number, (int)allyUniqueData["current_level"].Number, DBManager.Instance.GetMaxPlayerMonsterLevelFromRank((int)monsterData["rarity"].Number)) + (int)allyUniqueData["extra_hp"].Number;

		(collider as SphereCollider).radius = Constants.allyColliderRadius;
		(attackTrigger.collider as SphereCollider).radius = 0.75f * Constants.allyColliderRadius;
		attackTrigger.GetComponent<Collider>().enabled = false;
		
		attackDamage = MonsterGrowthCalculator.getImprovedBaseATK((int)monsterData["base_attack"].Number, (int)monsterData["max_attack"].Number, (int)allyUniqueData["current_level"].Number, DBManager.Instance.GetMaxPlayerMonsterLevelFromRank((int)monsterData["rarity"].Number)) + (int)allyUniqueData["extra_attack"].Number;
		// Both attack components start from the same base value; multipliers are set on them
		// separately later.
		attackTrigger.SetAttackValue(attackDamage);
		attackCollider.SetAttackValue(attackDamage);

		monsterId = (int)allyUniqueData["monster_id"].Number;

		reactiveSkillId = (int)monsterData["reactive_skill_id"].Number;
		reactiveSkillDamage = MonsterGrowthCalculator.GetReactiveAttackDamage((int)allyUniqueData["current_level"].Number, DBManager.Instance.GetMaxPlayerMonsterLevelFromRank((int)monsterData["rarity"].Number),
		                                                                       (int)monsterData["reactive_skill_min_attack"].Number, (int)monsterData["reactive_skill_max_attack"].Number);
		// This call also passes the pawn's layer, which the helper-pawn setup does not.
		reactiveSkill.SetReactiveSkill(reactiveSkillId, (int)monsterData["reactive_skill_level"].Number, reactiveSkillDamage, pawnElement, gameObject.layer);

		activeSkillId = (int)monsterData["active_skill_id"].Number;
		activeSkillCountdown = (int)monsterData["active_skill_countdown"].Number;
		activeSkillUi.pawn = this;
		activeSkill.SetActiveSkill(this, activeSkillId, activeSkillCountdown);

		// Setup ends with drag at its resting value, which Shoot later drops to 0 for the launch.
		rigidbody.drag = linearDragForce;

		int passiveSkillId = (int)monsterData["passive_skill_id"].Number;
		passiveSkill.SetPassiveSkill(passiveSkillId);

		return (int)allyUniqueData["monster_id"].Number;
	}
	
	/// <summary>
	/// Same derivation as SetupPawn, but level and extra stats come from FriendHelperData instead
	/// of a JSON record, and the reactive skill is set up without the layer argument.
	/// </summary>
	public int SetupHelperPawn() {
		JSONObject monsterData = DBManager.Instance.GetMonsterData(FriendHelperData.Instance.monsterId);
		
		isPenetrate = monsterData["launch_type"].Str.ToLower().Contains("penetrate");
		initialVelocity = MonsterGrowthCalculator.getImprovedBaseSPD((float)monsterData["base_speed"].Number, (float)monsterData["max_speed"].Number, FriendHelperData.Instance.monsterLevel, DBManager.Instance.GetMaxPlayerMonsterLevelFromRank((int)monsterData["rarity"].Number)) + (float)FriendHelperData.Instance.extraSpeed;

		initialVelocity = (1f - Mathf.Pow(1.5f, -.02f * (initialVelocity))) * 100f;

		Texture2D monsterBallSprite = AssetBundleManager.Instance.GetBattleMonsterBall(FriendHelperData.Instance.monsterId);
		spriteRenderer.sprite = Sprite.Create(monsterBallSprite, new Rect(0, 0, monsterBallSprite.width, monsterBallSprite.height), new Vector2(.5f, .5f), AssetConstants.PixelToUnits(MonsterImageType.Ball));
		
		pawnElement = DBManager.Instance.ParseElementFromString(monsterData["element"].Str);
		race = DBManager.Instance.ParseRaceFromString(monsterData["race_en"].Str);
		
		health = MonsterGrowthCalculator.getImprovedBaseHP((int)monsterData["base_hp"].Number, (int)monsterData["max_hp"].Number, FriendHelperData.Instance.monsterLevel, DBManager.Instance.GetMaxPlayerMonsterLevelFromRank((int)monsterData["rarity"].Number)) + FriendHelperData.Instance.extraHp;
		
		(collider as SphereCollider).radius = Constants.allyColliderRadius;
		(attackTrigger.collider as SphereCollider).radius = 0.75f * Constants.allyColliderRadius;
		attackTrigger.GetComponent<Collider>().enabled = false;
		
		attackDamage = MonsterGrowthCalculator.getImprovedBaseATK((int)monsterData["base_attack"].Number, (int)monsterData["max_attack"].Number, FriendHelperData.Instance.monsterLevel, DBManager.Instance.GetMaxPlayerMonsterLevelFromRank((int)monsterData["rarity"].Number)) + FriendHelperData.Instance.extraAttack;
		attackTrigger.SetAttackValue(attackDamage);
		attackCollider.SetAttackValue(attackDamage);
		
		monsterId = FriendHelperData.Instance.monsterId;
		
		reactiveSkillId = (int)monsterData["reactive_skill_id"].Number;
		reactiveSkillDamage = MonsterGrowthCalculator.GetReactiveAttackDamage(FriendHelperData.Instance.monsterLevel, DBManager.Instance.GetMaxPlayerMonsterLevelFromRank((int)monsterData["rarity"].Number),
		                                                                       (int)monsterData["reactive_skill_min_attack"].Number, (int)monsterData["reactive_skill_max_attack"].Number);
		
		reactiveSkill.SetReactiveSkill(reactiveSkillId, (int)monsterData["reactive_skill_level"].Number, reactiveSkillDamage, pawnElement);

		activeSkillId = (int)monsterData["active_skill_id"].Number;
		activeSkillCountdown = (int)monsterData["active_skill_countdown"].Number;
		activeSkillUi.pawn = this;
		activeSkill.SetActiveSkill(this, activeSkillId, activeSkillCountdown);

		int passiveSkillId = (int)monsterData["passive_skill_id"].Number;
		passiveSkill.SetPassiveSkill(passiveSkillId);

		rigidbody.drag = linearDragForce;

		return FriendHelperData.Instance.monsterId;
	}

	/// <summary>
	/// Restores a saved state: position, skill countdown and all six modifiers with their remaining
	/// turns. Internal Change methods add no icons themselves, so UpdateBuffIconsInternal follows;
	/// the external ones add their own.
	/// </summary>
	public void JumpStartState(PawnState state) {
		transform.position = state.position;
		activeSkill.countdownToActive = state.activeSkillCountdown;
		activeSkill.InvalidateUi();

		ChangeDamageModifier(state.internalDamageModifier, state.internalDamageModifiedTurn);
		ChangeVelocityModifier(state.internalSpeedModifier, state.internalSpeedModifiedTurn);
		ChangeDamageMitigationPercentage(state.internalDamageMitigationModifier, state.internalDamageMitigationModifiedTurn);
		ChangeExternalDamageModifier(state.externalDamageModifier, state.externalDamageModifiedTurn);
		ChangeExternalSpeedModifier(state.externalSpeedModifier, state.externalSpeedModifiedTurn);
		ChangeExternalDamageMitigationPercentage(state.externalDamageMitigationModifier, state.externalDamageMitigationModifiedTurn);

		UpdateBuffIconsInternal();
	}

	public void ReduceActiveSkillCountdown(int amount) {
		activeSkill.ReduceCountdown(amount);
	}

	/// <summary>
	/// Runs on each turn event. An activated skill is spent here, after the shot, rather than when
	/// the button is pressed.
	/// </summary>
	public void CheckActiveSkill() {
		if (isActiveSkillActivated) {
			isActiveSkillActivated = false;
			activeSkill.UsedSkill();
			activeSkill.ResetCountdown();
			activeSkillUi.ActiveSkillUsed();
		}
		hasBeenShot = false;
	}

	/// <summary>
	/// Adds icons only for increases: any mitigation above 0, or a speed or damage multiplier above
	/// 1.
	/// </summary>
	private void UpdateBuffIconsInternal() {
		if (damageMitigatedPercentage > 0) {
			buffIconHelper.AddInternal(BattleBuffType.DefenseUp);
		}
		if (velocityModifier > 1f) {
			buffIconHelper.AddInternal(BattleBuffType.SpeedUp);
		}
		if (damageModifier > 1f) {
			buffIconHelper.AddInternal(BattleBuffType.AttackUp);
		}
	}

	#region Active Skill States

	/// <summary>
	/// The else-if chain enables at most one helper. Example: if chain blow and heal are both
	/// flagged, only the chain blow helper turns on.
	/// </summary>
	private void ActiveSkillActivationOnShoot() {
		hasBeenShot = true;
		UpdateBuffIconsInternal();

		if (isSkillChainBlowActive) {
			chainBlowActiveSkillHelper.gameObject.SetActive(true);
		}
		else if (isSkillHealActive) {
			healActiveSkillHelper.gameObject.SetActive(true);
		}
		else if (isAffectorActive) {
			propertiesAffector.gameObject.SetActive(true);
		}
		else if (isStrikeActive) {
			strikeActiveSkillHelper.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Called by Shoot after the skill cinematic. A LaserShotActiveSkill component takes precedence
	/// over a CrossLaserActiveSkill.
	/// </summary>
	private void ActiveSkillActivationAfterUIShow(Vector3 dir) {
		if (isLaserShotActive) {
			if (GetComponent<LaserShotActiveSkill>() != null) {
				GetComponent<LaserShotActiveSkill>().CreateLaser(dir);
			}
			else if (GetComponent<CrossLaserActiveSkill>() != null) {
				GetComponent<CrossLaserActiveSkill>().CreateLaser(dir);
			}
		}
	}

	private void ActiveSkillActivationOnPawnStop() {
	}

	/// <summary>
	/// Clears every skill flag and helper regardless of which ran. It also resets the countdown
	/// skill's saved pawns, wall-hit counts and the weakness multiplier on both attack components.
	/// </summary>
	private void ActiveSkillDeactivationOnPawnStop() {
		isSkillChainBlowActive = false;
		chainBlowActiveSkillHelper.gameObject.SetActive(false);
		
		isSkillHealActive = false;
		healActiveSkillHelper.gameObject.SetActive(false);
		
		isAffectorActive = false;
		propertiesAffector.gameObject.SetActive(false);
		
		isEnemyAttackCountdownIncreaseSkillActive = false;
		DisableEnemyAttackCountdownSkill();

		isWallHitModifierActive = false;
		DeactivateWallHitModifier();

		isStrikeActive = false;
		strikeActiveSkillHelper.gameObject.SetActive(false);

		isLaserShotActive = false;
		DisableWeaknessMultiplier();
	}
	#endregion

	/// <summary>
	/// An immobilized pawn reports its shot as done as soon as it is selected, with no selection
	/// effect, so its turn passes without a launch.
	/// </summary>
	public void PlaySelectedAnim() {

		activeSkillUi.SetAsActive();

		if (IsImmobilized) {
			TurnManager.Instance.SetHasPlayerDoShot();
			return;
		}

		ItemPoolManager.Instance.UseCurrentSelectionEffect(this.transform.position);
		fieldAnim.Play("anim_unitFieldCur");
	}

	public void PlayDeSelectedAnim() {
		fieldAnim.Play("anim_unitField");

		activeSkillUi.UnSetAsActive();
	}

	/// <summary>
	/// Order: drag off, helpers on, an optional 2 second skill cinematic, the laser, then arming
	/// the attack components. After one frame it sets the velocity and reports the shot, and 0.15 s
	/// later it triggers reactive effects.
	/// </summary>
	public IEnumerator Shoot(Vector3 dir) {
		
		if (IsImmobilized) {
			yield break;
		}
		
		rigidbody.drag = 0;
		ActiveSkillActivationOnShoot();

		fieldAnim.Play();

		if (isActiveSkillActivated) {
			SoundManager.Instance.Play(SFX.ActiveSkillExecute);
			activeSkillAnim.UpdateUI(monsterId);
			activeSkillAnim.Show();
			yield return new WaitForSeconds(2f);
			activeSkillAnim.Hide();
		}

		ActiveSkillActivationAfterUIShow(dir);

		SoundManager.Instance.Play(SFX.BattleDragRelease);
		if (isPenetrate) {
			gameObject.layer = LayerMask.NameToLayer("PlayerPenetrate");
			attackTrigger.canAttack = true;
		}
		else {
			attackCollider.canAttack = true;
		}
		// The trigger collider is enabled for both shot types; only which component may attack
		// differs.
		attackTrigger.GetComponent<Collider>().enabled = true;

		onReleasedAtkPE.transform.position = transform.position;
		// The release effect is turned to face opposite the launch direction.
		onReleasedAtkPE.transform.rotation = Quaternion.LookRotation(-dir);

		//minus one frame really should be fine
		yield return null;

		// A laser shot gives the pawn no velocity, but the shot is still reported to TurnManager.
		if (!isLaserShotActive) {
			// Example: initialVelocity 33.3 with speedMultiplier 0.5 and both speed modifiers at 1
			// gives 16.65 times dir, so dir's length scales the launch too.
			rigidbody.velocity = dir * initialVelocity * speedMultiplier * (velocityModifier) * (externalSpeedModifier);
			onReleasedAtkPE.SetActive(true);
			StartCoroutine(TimerToApplyDrag());
		}
		
		TurnManager.Instance.SetHasPlayerDoShot();

		//extra frame for reactive to turn on (trigger receiver)
		yield return new WaitForSeconds(.15f);
		BattleManager.Instance.TriggerReactiveEffect();
	}

	public IEnumerator TimerToApplyDrag() {
		yield return new WaitForSeconds(durationAfterShotToApplyDrag);
		rigidbody.drag = linearDragForce;
	}

	public override void ApplyDamage(int damage) {
		// Example: 100 damage with mitigations 0.3 and 0.5 uses 0.5, giving 50. A mitigation of 1
		// or more gives 0, and the cast truncates fractions. The loss comes off the shared
		// PlayerHealth, not off this pawn.
		int actualDamage = (int)(damage * (Mathf.Max(0, 1f - Mathf.Max(damageMitigatedPercentage, externalDamageMitigatedPercentage))));

		BattleHUDDamageManager.Instance.DoDamage(GetInstanceID(), actualDamage, transform.position);
		PlayHitAnimation();
		
		PlayerHealth.Instance.ReducePlayerHealth(actualDamage);
	}

	public override void ApplyDamage(int damage, Elements attackElement, double elementMultiplier) {
		PlayHitAnimation();

		// The passed multiplier only stacks when above 1. Example: a pawn multiplier of 2 and a
		// passed 1.5 give 3, so 40 damage becomes 120 before mitigation; a passed 0.5 is ignored.
		double elementAttackMultiplier = GetElementAttackMultiplier(attackElement);
		if (elementMultiplier > 1) {
			elementAttackMultiplier *= elementMultiplier;
		}

		ApplyDamage((int)(damage * elementAttackMultiplier));
	}

	public void UpdateActiveCountdownUi(int countdown) {
		activeSkillUi.UpdateCountdown(countdown);
	}
	
	/// <summary>
	/// The skill can only be toggled by the currently selected monster. After the shot it is locked
	/// in its current state. Pressing while it is active turns it off.
	/// </summary>
	public bool ActiveSkillButtonPressed() {
		if (InputEvents.Instance.currentPlayerMonster != this.gameObject) {
			return false;
		}

		//basically disable deactive/active
		if (hasBeenShot) {
			return isActiveSkillActivated;
		}
		
		// Activation needs the countdown at exactly 0. The return value tells whether the skill is
		// active after the press.
		if (activeSkill.countdownToActive == 0 && !isActiveSkillActivated) {
			isActiveSkillActivated = true;
			activeSkill.Activate(isActiveSkillActivated);
			return true;
		}
		else {
			if (isActiveSkillActivated) {
				isActiveSkillActivated = false;
				activeSkill.Activate(isActiveSkillActivated);
			}
			return false;
		}
	}

	public void ShowSkillDescription() {
		UISkillDescriptionHelper.Instance.SetupUi(activeSkillId, activeSkillCountdown,
		                                          reactiveSkillId, reactiveSkillDamage);
		UISkillDescriptionHelper.Instance.Show();
	}

	public void HideSkillDescription() {
		UISkillDescriptionHelper.Instance.Hide();
	}

	#region Enemy Attack Countdown Increase Skill
	public void SetupEnemyAttackCountdownIncrease(int amountToIncrease) {
		attackTrigger.SetupEnemyAttackCountdownIncrease(amountToIncrease);
		attackCollider.SetupEnemyAttackCountdownIncrease(amountToIncrease);
	}

	public void EnableEnemyAttackCountdownSkill() {
		attackCollider.ChangeAttackCountdownStatus(true);
		attackTrigger.ChangeAttackCountdownStatus(true);
		isEnemyAttackCountdownIncreaseSkillActive = true;

	}

	/// <summary>
	/// Besides switching the countdown effect off, it clears the pawns both components saved.
	/// </summary>
	public void DisableEnemyAttackCountdownSkill() {

		attackCollider.ChangeAttackCountdownStatus(false);
		attackTrigger.ChangeAttackCountdownStatus(false);
		attackCollider.ResetSavedCollidedPawn();
		attackTrigger.ResetSavedCollidedPawn();
		isEnemyAttackCountdownIncreaseSkillActive = false;
	}
	#endregion

	/// <summary>
	/// Ally bounce is set only on the trigger, and its multiplier goes through the same setter that
	/// ChangeDamageModifier uses.
	/// </summary>
	public void EnableAllyBounceSkill(bool isReactive, float dmgMultiplier) {
		attackTrigger.SetAllyBounce(true, isReactive);
		attackTrigger.SetAttackMultiplier(dmgMultiplier);
	}

	public void DisableAllyBounceSkill() {
		attackTrigger.SetAllyBounce(false, false);
		attackTrigger.ResetSavedBounceAlly();
	}

	public void EnableWeaknessMultiplier(float val) {
		attackCollider.SetWeaknessMultiplier(true, val);
		attackTrigger.SetWeaknessMultiplier(true, val);
	}

	public void DisableWeaknessMultiplier() {
		attackCollider.SetWeaknessMultiplier(false, 0f);
		attackTrigger.SetWeaknessMultiplier(false, 0f);
	}

	public void ToggleShotType() {

		if (isPenetrate) {
			isPenetrate = false;
		}
		else if (!isPenetrate) {
			isPenetrate = true;
		}
	}

	/// <summary>
	/// The turn count defaults to 1, so the effect lasts one of this pawn's turns unless told
	/// otherwise.
	/// </summary>
	public void ChangeVelocityModifier(float multiplier, int turn = 1) {
		velocityModifier = multiplier;
		velocityModifiedTurn = turn;
	}

	public void ResetVelocityModifier() {
		buffIconHelper.ExpireInternal(BattleBuffType.SpeedUp);
		velocityModifier = 1;
	}

	/// <summary>
	/// The internal damage multiplier reaches both attack components but not the reactive skill.
	/// </summary>
	public void ChangeDamageModifier(float multiplier, int turn = 1) {
		damageModifier = multiplier;
		damageModifiedTurn = turn;
		attackTrigger.SetAttackMultiplier(multiplier);
		attackCollider.SetAttackMultiplier(multiplier);
	}

	public void ResetDamageModifier() {
		buffIconHelper.ExpireInternal(BattleBuffType.AttackUp);
		damageModifier = 1;
		attackTrigger.SetAttackMultiplier(1f);
		attackCollider.SetAttackMultiplier(1f);
	}

	/// <summary>
	/// Adds no icon here; the defense icon comes from UpdateBuffIconsInternal on the next shot or
	/// state restore.
	/// </summary>
	public void ChangeDamageMitigationPercentage(float percentage, int turn) {
		damageMitigatedPercentage = percentage;
		damageMitigatedTurn = turn;
	}
	
	public void ResetDamageMitigationPercentage() {
		buffIconHelper.ExpireInternal(BattleBuffType.DefenseUp);
		damageMitigatedPercentage = 0;
		damageMitigatedTurn = 0;
	}

	public void ChangeExternalDamageMitigationPercentage(float percentage, int turn) {
		// Mitigation is a fraction, as in ApplyDamage; any above 0 shows the icon.
		if (percentage > 0f) {
			buffIconHelper.AddExternal(BattleBuffType.DefenseUp);
		}
		externalDamageMitigatedPercentage = percentage;
		externalDamageMitigatedTurnActive = turn;
	}
	
	public void ResetExternalDamageMitigationPercentage() {
		buffIconHelper.ExpireExternal(BattleBuffType.DefenseUp);
		externalDamageMitigatedPercentage = 0;
		externalDamageMitigatedTurnActive = 0;
	}

	#region Active Skill Setups
	/// <summary>
	/// The strike reaches 0.25 beyond the pawn's body radius; chain blow uses the same reach.
	/// </summary>
	public void SetupStrikeHelper(int totalAttack, float delayBetweenAttacks, float damageMultiplier, int finishAttackId) {
		strikeActiveSkillHelper.SetupStrike(this, Constants.allyColliderRadius + .25f, totalAttack, delayBetweenAttacks, damageMultiplier, finishAttackId);
	}

	public void StrikeState(bool status) {
		isStrikeActive = status;
	}
	
	public void SetupChainBlowHelper(int totalAttack, float delayBetweenAttacks, float damageMultiplier, int finishAttackId) {
		chainBlowActiveSkillHelper.SetupChainBlow(this, Constants.allyColliderRadius + .25f, totalAttack, delayBetweenAttacks, damageMultiplier, finishAttackId);
	}
	
	public void ChainBlowState(bool status) {
		isSkillChainBlowActive = status;
	}

	public void SetupHealHelper(float healPercentage) {
		healActiveSkillHelper.SetupHealHelper(this, Constants.allyColliderRadius, healPercentage);
	}
	
	public void HealState(bool status) {
		isSkillHealActive = status;
	}
	
	public void LaserShotState(bool status) {
		isLaserShotActive = status;
	}
	
	public void SetupPawnAffectorDamage(float modifier, int turn) {
		propertiesAffector.SetupDamageAffector(modifier, turn);
	}
	
	public void SetupPawnAffectorSpeed(float modifier, int turn) {
		propertiesAffector.SetupSpeedAffector(modifier, turn);
	}
	
	public void AffectorState(bool status) {
		isAffectorActive = status;
	}

	/// <summary>
	/// Sets how many of this pawn's own turns it stays immobile and shows the status icon.
	/// </summary>
	public void Immobilize(NegativeStatus status, int turn) {
		immobilityTurnActive = turn;
		negativeStatusIconHelper.Inflict(status);
	}
	#endregion

	#region Active Skill Effects
	/// <summary>
	/// Unlike the internal damage modifier, this one also reaches the reactive skill.
	/// </summary>
	public void ChangeExternalDamageModifier(float damageModifier, int turn) {
		if (damageModifier > 1f) {
			buffIconHelper.AddExternal(BattleBuffType.AttackUp);
		}
		externalDamageModifier = damageModifier;
		externalDamageModifierTurnActive = turn;
		attackCollider.SetExternalAttackMultiplier(externalDamageModifier);
		attackTrigger.SetExternalAttackMultiplier(externalDamageModifier);
		reactiveSkill.SetExternalAttackMultiplier(externalDamageModifier);
	}
	
	//remove externals
	public void ResetExternalDamageModifier() {
		Debug.Log("External damage boost expired for " + name);
		buffIconHelper.ExpireExternal(BattleBuffType.AttackUp);
		externalDamageModifier = 1;
		externalDamageModifierTurnActive = 0;
		attackCollider.SetExternalAttackMultiplier(externalDamageModifier);
		attackTrigger.SetExternalAttackMultiplier(externalDamageModifier);
		reactiveSkill.SetExternalAttackMultiplier(externalDamageModifier);
	}
	
	/// <summary>
	/// External speed only matters at launch, where Shoot multiplies it into the velocity.
	/// </summary>
	public void ChangeExternalSpeedModifier(float speedModifier, int turn) {
		if (speedModifier > 1f) {
			buffIconHelper.AddExternal(BattleBuffType.SpeedUp);
		}
		externalSpeedModifier = speedModifier;
		externalSpeedModifierTurnActive = turn;
	}

	public void ResetExternalSpeedModifier() {
		Debug.Log("External speed boost expired for " + name);
		buffIconHelper.ExpireExternal(BattleBuffType.SpeedUp);
		externalSpeedModifier = 1;
		externalSpeedModifierTurnActive = 0;
	}

	public void SetupWallHitModifier(float modifier) {
		attackCollider.AssignWallHitModifier(modifier);
		attackTrigger.AssignWallHitModifier(modifier);
	}

	public void ActivateWallHitModifier() {
		isWallHitModifierActive = true;
	}

	public void DeactivateWallHitModifier() {
		isWallHitModifierActive = false;
		attackCollider.ResetCurrentWallHit();
		attackTrigger.ResetCurrentWallHit();
	}

	/// <summary>
	/// Wall hits count only while the modifier is active; deactivation zeroes the counts on both
	/// components.
	/// </summary>
	public void AddWallHitModifier() {
		if (isWallHitModifierActive) {
			attackCollider.AddCurrentWallHit();
			attackTrigger.AddCurrentWallHit();
		}
	}
	#endregion

	/// <summary>
	/// The Vector2 converts to a zero Vector3; drag is restored before the resting state is reset.
	/// </summary>
	public void StopPawn() {
		rigidbody.velocity = Vector2.zero;
		rigidbody.drag = linearDragForce;
		ResetPawnStatus();
	}

	/// <summary>
	/// A velocity change of −v × factor removes that fraction of speed. A penetrating pawn loses
	/// 0.2 × deltaTime per call, about 0.33% at 60 fps; any other pawn is not slowed.
	/// </summary>
	public void SlowPawn() {
		float slowFactor = 0;
		if (IsPenetrate) {
			slowFactor = .2f*Time.deltaTime;
		}
		else {
			slowFactor = 0;
		}
		rigidbody.AddForce(-rigidbody.velocity.normalized * rigidbody.velocity.magnitude * slowFactor, ForceMode.VelocityChange);
	}

	/// <summary>
	/// Example: 0.1 removes 10% of the current velocity at once.
	/// </summary>
	public void SlowPawn(float slowFactor) {
		rigidbody.AddForce(-rigidbody.velocity.normalized * rigidbody.velocity.magnitude * slowFactor, ForceMode.VelocityChange);
	}

	/// <summary>
	/// Example: 0.5 raises speed to 1.5 times its current value without changing direction.
	/// </summary>
	public void SpeedUpPawn(float factor) {
		rigidbody.AddForce(rigidbody.velocity.normalized * rigidbody.velocity.magnitude * factor, ForceMode.VelocityChange);
	}
	
	//objective mode related
	public int GetAttackDamage() {
		return attackDamage;
	}

	#region Item Functions

	/// <summary>
	/// Turns on the item pickup effect; nothing in this class turns it off again.
	/// </summary>
	public void EnableItemPickupPE() {
		onPickupItemPE.SetActive(true);
	}
	#endregion
	
}

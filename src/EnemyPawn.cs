/*
 * Sets up and runs one enemy in battle. SetPawnProperties reads the quest entry and the monster
 * database to build the sprite, collider, scale, health, attacks, slow field and element icon. For
 * bosses it also places pooled weak points, neutral shields and an optional wall-damage shield.
 * While enabled, the pawn is registered with TurnManager, and on each enemy-turn event it
 * refreshes its countdown labels, advances its attacks and immobility, and may move its weak
 * point. ApplyDamage updates the gauge or boss bar; at zero health it marks the pawn dead, unhooks
 * it from the turn events and runs DelayedDeath, which rolls drops and plays the exit.
 */
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;
using System.Collections.Generic;

public class EnemyPawn : BasePawn {
    public AttackHandler attackHandler;

    public bool isAttacking;

    public bool isBoss;
    /// <summary>
    /// Read from quest data for bosses. Together with IsLastBattle it decides whether each enemy
    /// turn is also counted through AddTurnTakenToDefeatBoss, and on death it picks the run-away
    /// animation over the explosion.
    /// </summary>
    bool willRunAway;

    public EnemyWeaknessPawn weakness;

    /// <summary>
    /// Extra pooled weak points shown by ShowAllWeakness, one per entry of enemyWeaknessPosition;
    /// the list is filled lazily and kept for reuse.
    /// </summary>
    public List<EnemyWeaknessPawn> allEnemyWeakness = new List<EnemyWeaknessPawn>();
    // if boss
    List<NeutralShieldPawn> enemyShieldPawns = new List<NeutralShieldPawn>();

    // Health gauge thingy for reg monsters
    public Transform enemyHealthTransform;
    public Transform enemyHealthBackground;

    // The point where the weakness may spawn (in local values, zero related to the monster)
    public List<Vector2> enemyWeaknessPosition;

    // The counters for the monster attack countdown, assumed to have 5 enemyCountdown for all monster
    public List<TextMesh> enemyCountdown;

    [SerializeField]
    EnemyPawnElementViewHelper elementIcon;

    [SerializeField]
    SlowFieldAffector slowFieldAffector;

    /// <summary>
    /// Set once health reaches zero in ApplyDamage so that later hits are ignored; cleared in
    /// OnEnable so a reused pawn can take damage again.
    /// </summary>
    bool __isDead = false;

    bool isAlreadyIncreasedCD = false;

    /// <summary>
    /// Finds the sprite renderer if none was assigned and hands this pawn to the slow field.
    /// </summary>
    void Awake() {
        if(spriteRenderer == null) {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        slowFieldAffector.SetOwner(this);
    }

    void OnDrawGizmos() {
        Gizmos.color = new Color(1, 0, 0);
        for(int i = 0; i < enemyWeaknessPosition.Count; i++) {
            Gizmos.DrawSphere(new Vector3(enemyWeaknessPosition[i].x, enemyWeaknessPosition[i].y), .1f);
        }
    }

    /// <summary>
    /// Enemy turns left to stay immobilized; Immobilize overwrites it and
    /// ReduceEnemyAttackCountEvent counts it down to zero.
    /// </summary>
    public int immobilityTurnActive = 0;

    [SerializeField]
    PawnNegativeStatusIconHelper negativeStatusIconHelper;

    void AddTurnTakenToDefeatBoss(){
        BattleManager.Instance.AddBossTurn ();
    }

    public virtual void OnEnable() {
        __isDead = false;

        TurnManager.Instance.RegisterEnemyPawn(this);
        TurnManager.Instance.reduceEnemyAttackCountEvent += ReduceEnemyAttackCountEvent;
        TurnManager.Instance.reduceAllyActiveSkillCountEvent += UpdateCountdownText;

		// The same condition is checked in OnDisable and on death, so the removal pairs with this
		// addition as long as isBoss and willRunAway have not changed in between.
		if (isBoss) {
			if (willRunAway || BattleManager.Instance.IsLastBattle ()) {
				TurnManager.Instance.reduceEnemyAttackCountEvent += AddTurnTakenToDefeatBoss;
			}
		}

        // DelayedDeath disables the collider, so enabling the pawn again restores it and resets
        // the sprite tint.
        collider.enabled = true;
        spriteRenderer.color = Color.white;
    }

	public virtual void OnDisable() {
        TurnManager.Instance.DeRegisterEnemyPawn(this);
        TurnManager.Instance.reduceEnemyAttackCountEvent -= ReduceEnemyAttackCountEvent;
        TurnManager.Instance.reduceAllyActiveSkillCountEvent -= UpdateCountdownText;

		if(isBoss){
			if (willRunAway || BattleManager.Instance.IsLastBattle ()) {
				TurnManager.Instance.reduceEnemyAttackCountEvent -= AddTurnTakenToDefeatBoss;
			}
		} 
	}

	public bool IsImmobilized {
		get {
			return (immobilityTurnActive > 0);
		}
	}

    public void SetPawnProperties(JSONObject monsterQuestData) {
        // The quest entry gives the monster id, boss flag, health, attacks and placement; element
        // and race come from the database record for that id.
        monsterId = (int)monsterQuestData["monster_id"].Number;
        JSONObject source = DBManager.Instance.GetMonsterData(monsterId);

        pawnElement = DBManager.Instance.ParseElementFromString(source["element"].Str);
        race = DBManager.Instance.ParseRaceFromString(source["race_en"].Str);

        isBoss = monsterQuestData["is_boss"].Boolean;
        if(isBoss) {
            // Bosses hide the icon; their element is passed to the boss health UI further down.
            elementIcon.HideAll();
        } else {
            elementIcon.UpdateIcon(pawnElement);
        }

        Texture2D monsterTexture = AssetBundleManager.Instance.GetBattleMonsterGameplay(monsterId);
        Sprite monsterSprite = Sprite.Create(monsterTexture,
            new Rect(0f, 0f, monsterTexture.width, monsterTexture.height),
            new Vector2(.5f, .5f),
            AssetConstants.PixelToUnits(MonsterImageType.Gameplay));
        
        spriteRenderer.sprite = monsterSprite;
        
        // set collider
        (collider as BoxCollider).size = spriteRenderer.sprite.bounds.max.GetVector2XY();

        // scale
        float scale = 1.0f;
        // size is optional and scale stays 1 without it. float.Parse throws on text that is not a
        // number; the data writes a decimal point whatever the device's locale.
        if(monsterQuestData["size"] != null && monsterQuestData["size"].Str != null){
            scale = float.Parse(monsterQuestData["size"].Str, System.Globalization.CultureInfo.InvariantCulture);
        }
        
        // z stays 1, so only the sprite's width and height are scaled.
        transform.localScale = new Vector3(scale, scale, 1);
      
        // health
        this.health = (int)monsterQuestData["monster_hp"].Number;
        // The quest health is also the maximum, so the gauge starts full.
        this.maxHealth = health;

        attackHandler.SetupAttacks(monsterQuestData["attacks"].Array, pawnElement);

        if (monsterQuestData["has_slow_field"].Boolean) {
            // The slow field gets the same scale as the monster.
            slowFieldAffector.SetProperties(scale);
            slowFieldAffector.gameObject.SetActive(true);
        } else {
            slowFieldAffector.gameObject.SetActive(false);
        }

        if(isBoss) {
            willRunAway = monsterQuestData["will_run_away"].Boolean;

			// Bosses use the shared boss health bar, so the pawn's own gauge is hidden.
			enemyHealthTransform.gameObject.SetActive (false);
			enemyHealthBackground.gameObject.SetActive (false);

            // Setup UI Boss Health
            UIBossHealthManager.Instance.SetupUi(health, maxHealth, pawnElement);

            // One way of doing things. get them weaknesses!
            enemyWeaknessPosition.Clear();
            for(int i = 0; i < monsterQuestData["weakness_position"].Array.Length; i++) {
                enemyWeaknessPosition.Add(new Vector2((float)monsterQuestData["weakness_position"].Array[i].Obj["x"].Number, (float)monsterQuestData["weakness_position"].Array[i].Obj["y"].Number));
            }

            // Neutral weakpoint position
            if (enemyWeaknessPosition.Count == 0)
            {
                weakness = null;
            }
            else
            {
                weakness = ItemPoolManager.Instance.UseEnemyWeakness();
                weakness.owner = this;
                weakness.gameObject.SetActive(true);
                UpdateWeakness();
            }

            // Gets the Boss Shield info. (This DOES NOT include the wall-damage thing)
            enemyShieldPawns.Clear();
            for (int i = 0; i < monsterQuestData["shield_positions"].Array.Length; i++) {

                // Entries that are not objects fall back to an offset of (0.5, 0.5); the offset is
                // added to the boss's world position.
                Vector2 shieldPositions = new Vector2(0.5f, 0.5f);
                if (monsterQuestData["shield_positions"].Array[i].Type == JSONValueType.Object) {
                    shieldPositions = new Vector2((float)monsterQuestData["shield_positions"].Array[i].Obj["x"].Number, (float)monsterQuestData["shield_positions"].Array[i].Obj["y"].Number);
                }

                NeutralShieldPawn shieldPawn = ItemPoolManager.Instance.UseNeutralShieldPawn();
                // Every neutral shield of this boss gets the same shield_hp. Health is set before
                // SetActive so that ShieldPawn.OnEnable draws the matching sprite.
                shieldPawn.maxHealth = (int)monsterQuestData["shield_hp"].Number;
                shieldPawn.health = shieldPawn.maxHealth;
                shieldPawn.transform.position = (transform.position.GetVector2XY() + shieldPositions).GetVector3();
                shieldPawn.gameObject.SetActive(true);
                enemyShieldPawns.Add(shieldPawn);
            }

            if (monsterQuestData["has_wall_damage_skill_shield"].Boolean) {
                JSONObject wallDamageShieldPosJson = monsterQuestData["wall_damage_shield_position"].Obj;
                Vector2 wallDamageShieldPositions = new Vector2(0.5f, 0.5f);
                if (wallDamageShieldPosJson != null && wallDamageShieldPosJson.ContainsKey("x") && wallDamageShieldPosJson.ContainsKey("y")) {
                    wallDamageShieldPositions = new Vector2((float)wallDamageShieldPosJson["x"].Number, (float)wallDamageShieldPosJson["y"].Number);
                }
                
                // Missing keys default to 500 damage and a 3-turn countdown.
                int wallDamageShieldDamage = 500;
                if (monsterQuestData.ContainsKey("wall_damage_shield_damage")) {
                    wallDamageShieldDamage = (int)monsterQuestData["wall_damage_shield_damage"].Number;
                }

                int wallDamageShieldCountdown = 3;
                if (monsterQuestData.ContainsKey("wall_damage_shield_countdown")) {
                    wallDamageShieldCountdown = (int)monsterQuestData["wall_damage_shield_countdown"].Number;
                }

                // This shield is not kept in enemyShieldPawns, so DelayedDeath does not break it.
                WallDamageShieldPawn shieldPawn = ItemPoolManager.Instance.UseWallDamageShieldPawn();
                shieldPawn.maxHealth = (int)monsterQuestData["wall_damage_shield_hp"].Number;
                shieldPawn.health = shieldPawn.maxHealth;
                shieldPawn.transform.position = (transform.position.GetVector2XY() + wallDamageShieldPositions).GetVector3();
                shieldPawn.SetPawnProperties(wallDamageShieldDamage, pawnElement, wallDamageShieldCountdown);
                shieldPawn.gameObject.SetActive(true);
            }
        } else {
			enemyHealthTransform.gameObject.SetActive (true);
			enemyHealthBackground.gameObject.SetActive (true);
        }
		// Both paths reset the gauge to full width.
		enemyHealthTransform.localScale = new Vector3(1, 1, 1);

        // Setup enemy countdown
        for (int i = 0; i < 5; i++) // "5" because we assumed we have 5 counters for all monster               
        {
            // Labels beyond the attack count are hidden. For example, with 2 attacks, labels 0 and
            // 1 show attack_countdown from the quest data and labels 2 to 4 are hidden. The loop
            // needs at least five entries in enemyCountdown.
            if (i < attackHandler.attacks.Count)
            {               
                enemyCountdown[i].gameObject.SetActive(true);
                enemyCountdown[i].text = ((int)monsterQuestData["attacks"].Array[i].Obj["attack_countdown"].Number).ToString();
            }
            else
            {
                enemyCountdown[i].gameObject.SetActive(false);
            }
        }
    }

    public void UpdateWeakness() {
        if (weakness == null) { return; } // The return will skip this method, so it doesn't count too if the boss don't have weakness
        // Random.Range with ints excludes the upper bound, so with 3 positions the index is 0, 1
        // or 2.
        weakness.transform.position = (transform.position.GetVector2XY() + enemyWeaknessPosition[Random.Range(0, enemyWeaknessPosition.Count)]).
            GetVector3();
    }

    /// <summary>
    /// Raises the attack countdown through AttackHandler, then refreshes the labels so they show
    /// the new values.
    /// </summary>
    public void AddEnemyAttackCountdown(int amountToIncrease)
    {
        attackHandler.IncreaseAttackCountdown(amountToIncrease);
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

    protected virtual void ReduceEnemyAttackCountEvent()
    {
        // The labels show one less than the current countdown and are written before
        // ReduceAttackTurnCount runs; with 3 turns left, the label reads 2.
        UpdateCountdownTextBeforeAttack();
        // The weak point jumps to another random offset only when ReduceAttackTurnCount returns
        // true for a boss.
        if (attackHandler.ReduceAttackTurnCount() && isBoss)
        {
            UpdateWeakness();
        }

        // Immobility is counted down here; for example, Immobilize(status, 2) expires the status
        // icon on the second enemy-turn event.
        if(immobilityTurnActive > 0) {
            Debug.Log("Supposed to skip from being immobilized!");
            immobilityTurnActive--;
            if(immobilityTurnActive == 0) {
                negativeStatusIconHelper.Expire();
            }
        }
    }

    public void UpdateCountdownTextBeforeAttack()
    {
        // Assumes enemyCountdown has at least as many entries as there are attacks.
        for (int i = 0; i < attackHandler.attacks.Count; i++)
        {
            enemyCountdown[i].text = (attackHandler.attacks[i].attackInfo.countdownToActive - 1).ToString();
        }
    }

    /// <summary>
    /// Also hooked to the ally active-skill event in OnEnable, so the labels are redrawn after
    /// those turns as well.
    /// </summary>
    public void UpdateCountdownText()
    {
        for (int i = 0; i < attackHandler.attacks.Count; i++)
        {
            enemyCountdown[i].text = attackHandler.attacks[i].attackInfo.countdownToActive.ToString();
        }
    }

    public void Kill() {
        // Requests one point more than the remaining health, for example 41 for a pawn at 40.
        ApplyDamage(health + 1);
    }

    public override void ApplyDamage(int damage, Elements attackElement, double elementMultiplier) {
        // Prevents a second death once health has already reached zero.
        if(__isDead) { // an extra precaution
            return;
        }
        base.ApplyDamage(damage, attackElement, elementMultiplier);

        BattleManager.Instance.TriggerEnemyDamagedEffect();

        if(isBoss) {
            // UI Health Info
            UIBossHealthManager.Instance.UpdateHealth(health);
        } else {
            // UI Gauge Reduction.
            if(health <= 0) {
                enemyHealthTransform.localScale = new Vector3(0, 1, 1);
            } else {
                // While alive, the gauge keeps at least 0.013 of its width: 1 of 200 health gives
                // 0.005, which is shown as 0.013, while 50 of 200 gives 0.25.
                enemyHealthTransform.localScale = new Vector3(Mathf.Max(.013f, (float)health / (float)maxHealth), 1, 1);
            }
        }

        if(health <= 0) {
            __isDead = true;

            // Adds 2.5 seconds to TurnManager's additional timer; DelayedDeath below waits 1
            // second before its effects.
            TurnManager.Instance.AddToAdditionalTimer(2.5f);
            StartCoroutine(DelayedDeath(1.0f));
            // Deregistering and unhooking here stops further enemy-turn handling at once, before
            // OnDisable would do it.
            TurnManager.Instance.DeRegisterEnemyPawn(this);
            TurnManager.Instance.reduceEnemyAttackCountEvent -= ReduceEnemyAttackCountEvent;
			if (isBoss) {
				if (willRunAway || BattleManager.Instance.IsLastBattle ()) {
					TurnManager.Instance.reduceEnemyAttackCountEvent -= AddTurnTakenToDefeatBoss;
				}
			}
        }
    }

    IEnumerator DelayedDeath(float delay) {
        // The drop is rolled immediately; the sound, animation and effects follow after the delay.
        GenerateMonsterDrop();

        yield return new WaitForSeconds(delay);

        SoundManager.Instance.Play(SFX.MonsterDie);
        if(!isBoss) {
			collider.enabled = false;

			PlayAnimation ("PawnDieAnim");
            ItemPoolManager.Instance.UsePawnDeathEffect(this.transform.position);
        } else {
			collider.enabled = false;

            // weakness is null for bosses without weakness positions.
            if(weakness) {
                weakness.gameObject.SetActive(false);
            }
            for(int i = 0; i < allEnemyWeakness.Count; i++) {
                allEnemyWeakness[i].gameObject.SetActive(false);
            }
            for(int i = 0; i < enemyShieldPawns.Count; i++) {
                // Only shields that are still active are broken; ones already destroyed were
                // deactivated by their own Break.
                if (enemyShieldPawns[i].gameObject.activeSelf) {
                    enemyShieldPawns[i].Break();
                }
            }

            if (willRunAway) {
				PlayAnimation ("anim_BossRunAway");
            } else {
                PlayAnimation("PawnDieAnim");
                ItemPoolManager.Instance.UseItem("BossDie_Explosion", transform.position, transform.rotation.eulerAngles);
            }
            UIBossHealthManager.Instance.HideBar();
        }
    }


    void GenerateMonsterDrop() {
        JSONObject sourceMonster = DBManager.Instance.GetMonsterData(monsterId);

        // One roll in [0, 1] covers both drops, with the chances stacked. With an evolution chance
        // of 0.1 and an egg chance of 0.2, a roll of 0.05 drops the evolution item, 0.25 drops an
        // egg and 0.5 drops nothing. At most one drop is made, and either one adds 3.4 seconds to
        // the turn timer.
        float chance = UnityEngine.Random.Range(0, 1f);
        float dropEvoChancePercentage = (float) sourceMonster["evo_item_drop_chance"].Number;
        if(chance <= dropEvoChancePercentage) {
            ItemPoolManager.Instance.UseMonsterDropObject(transform.position, RewardType.Evolution, (int) sourceMonster["evo_item_drop_id"].Number);
            TurnManager.Instance.AddToAdditionalTimer(3.4f);
        } else {
            dropEvoChancePercentage += (float) sourceMonster["egg_drop_chance"].Number;
            if (chance <= dropEvoChancePercentage) {
                ItemPoolManager.Instance.UseMonsterDropObject(transform.position, RewardType.Monster, (int)sourceMonster["egg_drop_id"].Number);
                TurnManager.Instance.AddToAdditionalTimer(3.4f);
            }
        }
    }

    public void ShowAllWeakness() {
        if(!isBoss || enemyWeaknessPosition.Count == 0) { return; }
        for(int i = 0; i < enemyWeaknessPosition.Count; i++) {
            // Pooled weak points are taken only while the list is shorter than the position list,
            // so later calls reuse them.
            if(allEnemyWeakness.Count < enemyWeaknessPosition.Count) {
                allEnemyWeakness.Add(ItemPoolManager.Instance.UseEnemyWeakness());
                allEnemyWeakness[i].owner = this;
            }
            allEnemyWeakness[i].transform.position = (transform.position.GetVector2XY() + enemyWeaknessPosition[i]).GetVector3();
            allEnemyWeakness[i].gameObject.SetActive(true);
        }
        // Hides the single roving weak point while the full set is shown; HideAllWeakness shows it
        // again.
        weakness.gameObject.SetActive(false);
    }

    public void HideAllWeakness() {
        if(!isBoss || enemyWeaknessPosition.Count == 0) { return; }
        for(int i = 0; i < allEnemyWeakness.Count; i++) {
            allEnemyWeakness[i].gameObject.SetActive(false);
        }
        weakness.gameObject.SetActive(true);
    }

    public void Immobilize(NegativeStatus status, int turn) {
        // Overwrites any remaining immobility rather than adding to it.
        this.immobilityTurnActive = turn;
        negativeStatusIconHelper.Inflict(status);
    }
}

/*
 * Shows a monster before and after evolution side by side: level, luck, HP/ATK/SPD holders, an EXP
 * bar and a type icon for each side. Start hides everything. Nothing shows again until
 * UpdateFieldsAndShow fills both sides from a MonsterEvolutionData and the box record for the
 * given id, then calls ShowAll. Only HideAll touches the EXP bars and type icons and clears the
 * labels. ShowAll therefore relies on UpdateFieldsAndShow having switched those on itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EvolutionStatsViewHandler : MonoBehaviour
{
	[SerializeField]  UILabel baseLabelLevel, baseLabelLuck;
	[SerializeField]  StatsExtensionSwapHandler baseHolder_HP, baseHolder_ATK, baseHolder_SPD;
	[SerializeField]  UISprite baseBarEXP;
	[SerializeField] MonsterTypeIconViewHandler baseTypeIconHandler;
	
	[SerializeField]  UILabel resultLabelLevel, resultLabelLuck;
	[SerializeField]  StatsExtensionSwapHandler resultHolder_HP, resultHolder_ATK, resultHolder_SPD;
	[SerializeField]  UISprite resultBarEXP;
	[SerializeField] MonsterTypeIconViewHandler resultTypeIconHandler;

	/// <summary>
	/// Objects with no data of their own; they are switched on and off together with the stat
	/// holders.
	/// </summary>
	[SerializeField] List<GameObject> staticUIComponents;

	/// <summary>
	/// Tween on a gold label's colour. UpdateFieldsAndShow leaves it running only when the base
	/// monster is at max level and the player's gold is below 1000.
	/// </summary>
	[SerializeField] private TweenColor goldTweenColor;

	
	// Use this for initialization
	void Start ()
	{
		HideAll();
	}
	
	public void ClearFields ()
	{
		baseLabelLevel.text = string.Empty;
		baseLabelLuck.text = string.Empty;
		
		resultLabelLevel.text = string.Empty;
		resultLabelLuck.text = string.Empty;
	}
	
	
	public void HideAll () 
	{
		for (int i = 0; i < staticUIComponents.Count; i++) 
			staticUIComponents[i].SetActive(false);
		
		baseBarEXP.gameObject.SetActive(false);
		baseTypeIconHandler.Hide();
		resultBarEXP.gameObject.SetActive(false);
		resultTypeIconHandler.Hide();
		// Clearing here stops a hidden view from keeping a previous monster's level and luck text.
		this.ClearFields();
		
		baseHolder_HP.gameObject.SetActive(false);
		baseHolder_ATK.gameObject.SetActive(false);
		baseHolder_SPD.gameObject.SetActive(false);

		resultHolder_HP.gameObject.SetActive(false);
		resultHolder_ATK.gameObject.SetActive(false);
		resultHolder_SPD.gameObject.SetActive(false);
	}
	
	
	public void ShowAll () 
	{
		for (int i = 0; i < staticUIComponents.Count; i++) 
			staticUIComponents[i].SetActive(true);
		
		baseHolder_HP.gameObject.SetActive(true);
		baseHolder_ATK.gameObject.SetActive(true);
		baseHolder_SPD.gameObject.SetActive(true);

		resultHolder_HP.gameObject.SetActive(true);
		resultHolder_ATK.gameObject.SetActive(true);
		resultHolder_SPD.gameObject.SetActive(true);
	}
	
	
	
	
	
	public void UpdateFieldsAndShow (int boxId, MonsterEvolutionData evoData)
	{
		var monsterData = evoData.baseData;
		var evoMonsterData = evoData.evolvedData;
		
		// Per-monster box record. It supplies current_level, current_exp and the extra_* bonuses,
		// while evoData supplies the species values.
		AllyBoxData boxMonsterData = DBManager.Instance.GetMonsterVariableData(boxId);

		baseLabelLevel.text = evoData.baseData.level.ToString();

		TweenColor tweenLevel = baseLabelLevel.GetComponent<TweenColor>();
		UILabel colorLabel = goldTweenColor.GetComponent<UILabel>();

		// At most one tween is left running. Below max level, the level label's tween restarts and
		// the gold tween is stopped. At max level, the level tween stops and the gold tween runs
		// only when gold is under 1000. MarkAsChanged makes the label whose tween was disabled
		// redraw.
		if(monsterData.level < monsterData.maxLevel)
		{
			tweenLevel.enabled = true;
			tweenLevel.PlayForward();
			tweenLevel.ResetToBeginning();

			goldTweenColor.PlayForward();
			goldTweenColor.ResetToBeginning();
			goldTweenColor.enabled = false;

			colorLabel.MarkAsChanged();
		}
		else
		{
			tweenLevel.PlayForward();
			tweenLevel.ResetToBeginning();
			tweenLevel.enabled = false;

			baseLabelLevel.MarkAsChanged();

			if( DBManager.Instance.GetPlayerGold() < 1000 )
			{
				goldTweenColor.enabled = true;
				goldTweenColor.PlayForward();
				goldTweenColor.ResetToBeginning();
			}
			else
			{
				goldTweenColor.PlayForward();
				goldTweenColor.ResetToBeginning();
				
				goldTweenColor.enabled = false;

				colorLabel.MarkAsChanged();
			}
		}

		// Base luck adds the box's extra_luck, but the result luck below shows only the evolved
		// data's luck.
		baseLabelLuck.text = (monsterData.luck + boxMonsterData.extra_luck).ToString();
		
		resultLabelLevel.text = evoMonsterData.level.ToString();
		resultLabelLuck.text = evoMonsterData.luck.ToString();
		
		// Base stats use the box monster's real current_level, and the result stats use the
		// evolved data's level. Both sides add the same box extras.
		baseHolder_HP.UpdateFields(MonsterGrowthCalculator.getImprovedBaseHP(monsterData.hp, monsterData.maxHp, boxMonsterData.current_level, monsterData.maxLevel), boxMonsterData.extra_hp);
		baseHolder_ATK.UpdateFields(MonsterGrowthCalculator.getImprovedBaseATK(monsterData.attack, monsterData.maxAttack, boxMonsterData.current_level, monsterData.maxLevel), boxMonsterData.extra_attack);
		baseHolder_SPD.UpdateFields(MonsterGrowthCalculator.getImprovedBaseSPD(monsterData.speed, monsterData.maxSpeed, boxMonsterData.current_level, monsterData.maxLevel), (float)boxMonsterData.extra_speed);
		
		resultHolder_HP.UpdateFields(MonsterGrowthCalculator.getImprovedBaseHP(evoMonsterData.hp, evoMonsterData.maxHp, evoMonsterData.level, evoMonsterData.maxLevel), boxMonsterData.extra_hp);
		resultHolder_ATK.UpdateFields(MonsterGrowthCalculator.getImprovedBaseATK(evoMonsterData.attack, evoMonsterData.maxAttack, evoMonsterData.level, evoMonsterData.maxLevel), boxMonsterData.extra_attack);
		resultHolder_SPD.UpdateFields(MonsterGrowthCalculator.getImprovedBaseSPD(evoMonsterData.speed, evoMonsterData.maxSpeed, evoMonsterData.level, evoMonsterData.maxLevel), (float)boxMonsterData.extra_speed);

		baseBarEXP.gameObject.SetActive(true);
		// The bar shows progress inside the current level. If reaching the current level takes 100
		// total EXP and the next takes 300, a current_exp of 200 fills (200 - 100) / (300 - 100) =
		// 0.5. At maxLevel the bar is full.
		if (boxMonsterData.current_level == monsterData.maxLevel) {
			baseBarEXP.fillAmount = 1;
		} else {
			int totalEXPToPreviousLevel = MonsterGrowthCalculator.getTotalEXPToNextLevel (boxMonsterData.current_level - 1, monsterData.rarity);
			int totalEXPToNextLevel = MonsterGrowthCalculator.getTotalEXPToNextLevel (boxMonsterData.current_level == monsterData.maxLevel ? monsterData.maxLevel - 1 : boxMonsterData.current_level, monsterData.rarity);
			baseBarEXP.fillAmount = boxMonsterData.current_level == monsterData.maxLevel ? 1 : ((float)boxMonsterData.current_exp - (float)totalEXPToPreviousLevel ) / ((float)totalEXPToNextLevel - (float)totalEXPToPreviousLevel);
		}
		resultBarEXP.gameObject.SetActive(true);
		// The evolved side always starts with an empty EXP bar.
		resultBarEXP.fillAmount = 0;
		
		// Type Icons
		baseTypeIconHandler.UpdateIcon(monsterData.shotType);
		baseTypeIconHandler.Show();
		resultTypeIconHandler.UpdateIcon(evoMonsterData.shotType);
		resultTypeIconHandler.Show();
		
		ShowAll();
	}
}

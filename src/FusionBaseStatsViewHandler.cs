/*
 * Fills the fusion base stats panel for one box. Start hides everything, so nothing shows until
 * UpdateFieldsAndShow runs. That method reads the species data and the per-box data from
 * DBManager. It shows level, luck with extra luck, grown HP/ATK/SPD with their extras, an EXP bar
 * and the shot type icon. HideAll also clears the labels. ShowAll turns on only the static parts
 * and the three stat holders, so the EXP bar and the type icon are shown by UpdateFieldsAndShow
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class FusionBaseStatsViewHandler : MonoBehaviour {
	[SerializeField] private UILabel labelLevel;

    [SerializeField] private UILabel labelLuck;

	[SerializeField] private StatsExtensionSwapHandler holder_HP;

	[SerializeField] private StatsExtensionSwapHandler holder_ATK;

	[SerializeField] private StatsExtensionSwapHandler holder_SPD;
	
	[SerializeField] private UISprite barEXP;

	[SerializeField] private MonsterTypeIconViewHandler typeIconHandler;

	[SerializeField] private List<GameObject> staticUIComponents;

    private void Start ()
    {
        HideAll();
    }

    public void ClearFields ()
    {
        labelLevel.text = string.Empty;
        labelLuck.text = string.Empty;
    }

    public void HideAll ()
    {
        for (int i = 0; i < staticUIComponents.Count; i++)                
        {
            staticUIComponents[i].SetActive(false);
        }
        barEXP.gameObject.SetActive(false);
        typeIconHandler.Hide();
        ClearFields();
        holder_HP.gameObject.SetActive(false);
		holder_ATK.gameObject.SetActive(false);
		holder_SPD.gameObject.SetActive(false);
    }

    public void ShowAll ()
    {
        for (int i = 0; i < staticUIComponents.Count; i++) {
            staticUIComponents[i].SetActive(true);
        }
		holder_HP.gameObject.SetActive(true);
		holder_ATK.gameObject.SetActive(true);
		holder_SPD.gameObject.SetActive(true);
    }

    //Update the fields and show all the hidden components 
    public void UpdateFieldsAndShow (int boxId)
    {
        // The species data is found through the box's monster id, while level, EXP and extras come
        // from the box itself.
        GeneralMonsterData generalMonsterData = DBManager.Instance.GetDictionaryGeneralMonsterData(DBManager.Instance.GetMonsterIdFromBoxId(boxId));
        AllyBoxData allyBoxData = DBManager.Instance.GetMonsterVariableData(boxId);

        labelLevel.text = allyBoxData.current_level.ToString();
        // Shown luck is the species base plus the box's extra, e.g. 5 + 2 gives "7".
        labelLuck.text = (generalMonsterData.luck + allyBoxData.extra_luck).ToString();

        // Each stat's base grows with the current level toward its max through
        // MonsterGrowthCalculator, and the box's extra is passed separately.
        holder_HP.UpdateFields(MonsterGrowthCalculator.getImprovedBaseHP(generalMonsterData.hp, generalMonsterData.maxHp, allyBoxData.current_level, generalMonsterData.maxLevel),
                               allyBoxData.extra_hp);
        holder_ATK.UpdateFields(MonsterGrowthCalculator.getImprovedBaseATK(generalMonsterData.attack, generalMonsterData.maxAttack, allyBoxData.current_level, generalMonsterData.maxLevel),
                                allyBoxData.extra_attack);
        holder_SPD.UpdateFields(MonsterGrowthCalculator.getImprovedBaseSPD(generalMonsterData.speed, generalMonsterData.maxSpeed, allyBoxData.current_level, generalMonsterData.maxLevel),
                                allyBoxData.extra_speed);

        barEXP.gameObject.SetActive(true);
        //Initialization for use previous total EXP
	    if(allyBoxData.current_level == generalMonsterData.maxLevel) {
		    barEXP.fillAmount = 1f;
	    } else {
            // Progress is measured from the total EXP for the previous level to the total for the
            // current one; level 1 starts at 0.
            int prevTotal = MonsterGrowthCalculator.getTotalEXPToNextLevel(allyBoxData.current_level - 1, generalMonsterData.rarity);
		    int currTotal = MonsterGrowthCalculator.getTotalEXPToNextLevel((allyBoxData.current_level == generalMonsterData.maxLevel) ? generalMonsterData.maxLevel - 1 : allyBoxData.current_level, generalMonsterData.rarity);
		    // The float cast avoids integer division. With prevTotal 100, currTotal 250 and
		    // current_exp 175, the fill is 75 / 150 = 0.5.
		    barEXP.fillAmount = (allyBoxData.current_level == generalMonsterData.maxLevel) ? 1f : (allyBoxData.current_exp - prevTotal) / (float)(currTotal - prevTotal); 
	    }
		
		// The icon is set before Show so it never appears with an old type.
		typeIconHandler.UpdateIcon(generalMonsterData.shotType);
		typeIconHandler.Show ();

        ShowAll();
    }
}

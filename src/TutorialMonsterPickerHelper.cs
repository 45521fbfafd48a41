/*
 * Fills one picker entry with a monster's icon and the name field whose key is "name_" followed by
 * Constants.Language.
 */
using UnityEngine;

public class TutorialMonsterPickerHelper : MonoBehaviour {
	public UITexture monsterTexture;
	public UILabel monsterNameLabel;

	public void SetupPicker(int id){
		monsterTexture.mainTexture = AssetBundleManager.Instance.GetMonsterIcon(id);
		monsterNameLabel.text = DBManager.Instance.GetMonsterData(id)["name_"+Constants.Language].Str;
	} 
}

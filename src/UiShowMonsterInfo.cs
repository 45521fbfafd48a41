/*
 * Passes monster details to the shared info helper, hides the top and bottom UI and this object,
 * and subscribes to the helper's hidden event to restore them.
 */
using UnityEngine;

public class UiShowMonsterInfo : MonoBehaviour {

	void MonsterInfoHidden() {
		MainController.Instance.ShowTopUiPart();
		MainController.Instance.ShowBottomUiPart();
		gameObject.SetActive(true);
		
		// Unsubscribing keeps this handler to one run per show; each Show method subscribes it
		// again.
		UIMonsterInfoHelper.Instance.MonsterInfoHidden -= MonsterInfoHidden;
	}
	
	public void ShowHelperMonsterInfo(int monsterId, int monsterLevel) {
		UIMonsterInfoHelper.Instance.UpdateUiAndShowHelper(monsterId, monsterLevel);
		UIMonsterInfoHelper.Instance.MonsterInfoHidden += MonsterInfoHidden;
		
		MainController.Instance.HideTopUiPart();
		MainController.Instance.HideBottomUiPart();
		gameObject.SetActive(false);
	}
	
	public void ShowPlayerMonsterInfo(int boxId) {
		
		UIMonsterInfoHelper.Instance.UpdateUiAndShow(boxId, false);
		UIMonsterInfoHelper.Instance.MonsterInfoHidden += MonsterInfoHidden;
		
		MainController.Instance.HideTopUiPart();
		MainController.Instance.HideBottomUiPart();
		gameObject.SetActive(false);
	}
}

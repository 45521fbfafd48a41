using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The high rarity warning before a fusion: one icon per rare material that the fusion would
/// consume. Icons beyond the count are hidden.
/// </summary>
public class WarningHighRarityViewHandler : MonoBehaviour {

	[SerializeField]
	private List<IconHelper> icons;

	public void UpdateIcons(List<int> droppedRareMaterialBoxIds) {
		for (int i = 0; i < icons.Count; i++) {
			if (i < droppedRareMaterialBoxIds.Count) {
				icons[i].gameObject.SetActive(true);
				icons[i].SetUiGeneric(DBManager.Instance.GetMonsterIdFromBoxId(droppedRareMaterialBoxIds[i]));
			}
			else {
				icons[i].gameObject.SetActive(false);
			}
		}

		if (droppedRareMaterialBoxIds.Count > icons.Count) {
			Debug.Log(string.Format("[WarningHighRarityViewHandler] {0} rare materials but only {1} icons.", droppedRareMaterialBoxIds.Count, icons.Count));
		}
	}
}

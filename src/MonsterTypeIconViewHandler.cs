using UnityEngine;

/// <summary>
/// The shot type icon (bounce or penetrate) of a monster.
/// </summary>
public class MonsterTypeIconViewHandler : MonoBehaviour {

	[SerializeField]
	private UISprite iconSprite;

	public void UpdateIcon(string type) {
		iconSprite.spriteName = DBManager.Instance.GetShotTypeSpriteName(type);
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}
}

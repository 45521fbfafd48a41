using UnityEngine;
using System.Collections;

/// <summary>
/// The path between two areas on the map, a filled sprite. DoPathFill fills it from empty at speed
/// per second, so a fill takes 1/speed seconds; ForceFullPath shows it full at once.
/// </summary>
public class AreaPathAnimHandler : MonoBehaviour {

	public float speed = 1.0f;

	[SerializeField]
	private UISprite pathSprite;

	public void DoPathFill() {
		StopAllCoroutines();
		StartCoroutine(FillPath());
	}

	public void ForceFullPath() {
		StopAllCoroutines();
		pathSprite.fillAmount = 1.0f;
	}

	private IEnumerator FillPath() {
		pathSprite.fillAmount = 0;

		while (pathSprite.fillAmount < 1.0f) {
			pathSprite.fillAmount = Mathf.Min(1.0f, pathSprite.fillAmount + speed * Time.deltaTime);
			yield return null;
		}
	}
}

using UnityEngine;

/// <summary>
/// Scales the object by the ratio of the screen aspect to a 9:16 base; e.g. a 3:4 screen gives
/// about 1.33.
/// </summary>
public class ScaleGui : MonoBehaviour {
    private const float baseAspect = 0.5625f;
	private void Start () {
		float screenAspect = (float)Screen.width / (float)Screen.height; //current aspect

		float ratio = screenAspect / baseAspect; //calculate against the base aspect
		gameObject.transform.localScale = new Vector3(ratio, ratio, 1);
	}
}

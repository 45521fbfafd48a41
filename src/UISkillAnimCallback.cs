/*
 * Hides its own GameObject once CompleteCallback is invoked.
 */
using UnityEngine;

public class UISkillAnimCallback : MonoBehaviour {

	public void CompleteCallback() {
		gameObject.SetActive(false);
	}
}

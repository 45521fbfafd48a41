/*
 * Offers a coroutine wait timed by realtimeSinceStartup, which keeps counting while Time.timeScale
 * is zero.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public static class CoroutineUtil {
	public static IEnumerator WaitForRealSeconds (float time) {
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time) {
			yield return null;
		}
	}
}

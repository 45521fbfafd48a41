/*
 * Sends error messages to the Unity console as errors.
 */
using UnityEngine;

public static class ErrorHandler {

	public static void Error(string error) {
		Debug.LogError (error);
	}
}

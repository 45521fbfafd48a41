/*
 * Waits five seconds after the object starts, then plays its default animation through a
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class CustomPlayAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine(Play ());
	}
	
	private IEnumerator Play()
	{
		yield return new WaitForSeconds(5);
		animation.Play();
	}
}

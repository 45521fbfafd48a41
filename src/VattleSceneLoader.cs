/*
 * Waits five seconds after Start, then loads the scene named Battle.
 */
using UnityEngine;
using System.Collections;

public class VattleSceneLoader : MonoBehaviour 
{
	private void Start()
	{
		StartCoroutine(GoToBattle());
	}
	
	private IEnumerator GoToBattle()
	{
		yield return new WaitForSeconds(5);
		
		Application.LoadLevel("Battle");
	}
}

using UnityEngine;
using System.Collections;

public class VattleSceneLoader : MonoBehaviour 
{
	private void Start()
	{
		StartCoroutine(GoToVattle());
	}
	
	private IEnumerator GoToVattle()
	{
		// Waits five seconds, then loads the scene named "Battle" by name.
		yield return new WaitForSeconds(5);
		
		Application.LoadLevel("Battle");
	}
}

using UnityEngine;
using System.Collections;

public class NewBehaviourScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine(YieldAndLoad());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Saysomething()
	{

	}
	
	/// <summary>
	/// After two seconds, plays the horizontal enter clip backwards from its last frame.
	/// </summary>
	private IEnumerator YieldAndLoad()
	{
		yield return new WaitForSeconds(2);
		animation["anim_horizontalEnter01"].speed = -1;
		animation["anim_horizontalEnter01"].time =animation["anim_horizontalEnter01"].length;
		animation.Play();
	}
	
}

using UnityEngine;

public class PlayClip : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Plays the object's default animation when called.
	/// </summary>
	public void StartClip()
	{
		animation.Play();
	}
}

/*
 * Holds seven Animation references, each with its own parameterless private method that plays it.
 * The class never calls these methods itself. Start and Update are empty.
 */
using UnityEngine;

public class LevelUp_PlayAnimation : MonoBehaviour {
	
	public Animation animClip1;
	public Animation animClip2;
	public Animation animClip3;
	public Animation animClip4;
	public Animation animClip5;
	public Animation animClip6;
	public Animation animClip7;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void PlayClip1(){
		animClip1.Play();	
	}
	
	void PlayClip2(){
		animClip2.Play();
	}
	
	void PlayClip3(){
		animClip3.Play();
	}
	
	void PlayClip4(){
		animClip4.Play();
	}
	
	void PlayClip5(){
		animClip5.Play();
	}
	
	void PlayClip6(){
		animClip6.Play();
	}
	
	void PlayClip7(){
		animClip7.Play();
	}
	
}

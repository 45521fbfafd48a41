/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class DictionaryManager : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}

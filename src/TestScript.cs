using UnityEngine;


public class TestScript : MonoBehaviour {
	
	public UIAtlas referenceTitle;
	
	// Use this for initialization
	void Start () {
		// Clears Unity's download cache whenever this object starts.
		Caching.CleanCache ();
	}
}

using UnityEngine;

public class GravityDirection : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Points gravity along negative z with strength 1, replacing the scene's gravity for every
		// body.
		Physics.gravity = new Vector3(0,0,-1);
	}

	// Update is called once per frame
	void Update () {
	
	}
}

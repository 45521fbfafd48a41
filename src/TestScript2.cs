using UnityEngine;

/// <summary>
/// Has no behaviour yet; Start is empty.
/// </summary>
public class TestScript2 : MonoBehaviour {
		
	// Use this for initialization
	void Start () {
		
	}


}

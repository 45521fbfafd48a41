using UnityEngine;

public class MultiUnitSummonAnimHelper : MonoBehaviour {

	MonsterTextureBundle bundle;

	// Use this for initialization
	void Start () {
		// A new texture bundle is created each time this component starts.
		bundle = new MonsterTextureBundle ();
	}
}

/*
 * Keeps one object alive across scene loads, initializes the Facebook SDK, then reports an app
 * install and logs the reply.
 */
using Facebook;
using UnityEngine;

public class FacebookManager : MonoBehaviour {


	static FacebookDelegate ow;

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start () {
		FB.Init(InitDone);

	}

	void InitDone() {

		FB.PublishInstall(delegate  (FBResult response) {
			Debug.Log(response.Text);
		});
	}
}

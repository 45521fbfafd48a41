/*
 * Sends a Friend navigation event through GA.API.Design.NewEvent once, when the component starts.
 */
using UnityEngine;

public class FriendGANavigationTracker : MonoBehaviour {
	
	void Start () {
		GA.API.Design.NewEvent(CustomDesignEvent.GenerateNavigationEvent(NavigationType.Friend));
	}
}

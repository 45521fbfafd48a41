/*
 * Plays the new-location sound, then enables this object's legacy Animation component and plays
 * the clip named in animNewLocation.
 */
using UnityEngine;

public class AreaButtonAnimHandler : MonoBehaviour
{
	[SerializeField]
	private string animNewLocation;
	
	public void DoNewLocation()
	{
		SoundManager.Instance.Play(SFX.NewLocation);
		animation.enabled = true;
		animation.Play(animNewLocation);
	}
}

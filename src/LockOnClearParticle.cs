/*
 * When disabled, stops this object's particle system and clears its particles, including those of
 * its children.
 */
using UnityEngine;

public class LockOnClearParticle : MonoBehaviour 
{

	void OnDisable () 
	{
		gameObject.particleSystem.Stop();
		gameObject.particleSystem.Clear(true);
	}
}

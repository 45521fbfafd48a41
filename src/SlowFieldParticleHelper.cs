/*
 * Dissipate turns looping off on every listed particle system so each one plays out. Three seconds
 * later it turns looping back on and deactivates the object, leaving it ready to use again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlowFieldParticleHelper : MonoBehaviour
{
	[SerializeField]
	private List<ParticleSystem> particleSystems = new List<ParticleSystem>();
	
	public void Dissipate() 
	{
		for (int i = 0; i < particleSystems.Count; ++i) 
		{
			particleSystems[i].loop = false;
		}
		
		StartCoroutine(DelayedDeath());
	}
	
	private IEnumerator DelayedDeath()
	{
		yield return new WaitForSeconds(3f);
		Reset();
		gameObject.SetActive(false);
	}
	
	public void Reset()
	{
		for (int i = 0; i < particleSystems.Count; ++i)
		{
			particleSystems[i].loop = true;
		}
	}
}

/*
 * Empties the attached particle system whenever this component or its object is disabled.
 */
using UnityEngine;

public class ClearParticleOnDisable : MonoBehaviour {

	void OnDisable () {
        particleSystem.Clear();
	}
}

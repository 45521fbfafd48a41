/*
 * Rotates the object by speed degrees about the negative z-axis every frame, so the spin rate
 * follows the frame rate.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
	
	[SerializeField]
	private float speed = 1f;
	
	void Update()
	{
		this.transform.Rotate(Vector3.forward * -1f, speed);
 	}
}

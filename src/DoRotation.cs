/*
 * Rotates the object from its starting Euler angles toward rotationTarget once, in a loop, or back
 * and forth, after an optional delay. Start records the starting pose, then launches one coroutine
 * that does all the work.
 */
using UnityEngine;
using System.Collections;

public class DoRotation : MonoBehaviour {
	public Vector3 rotationTarget;
	public float rotationSpeed = 1;
	public bool isRotationSpeedRandom;
	public float minRotationSpeed = 1;
	public float maxRotationSpeed = 2;

	public float startRotatingDelay;
	public bool isStartRotationTimeRandom;
	public float minStartRotationDelay;
	public float maxStartRotationDelay = 1;

	public WrapMode wrapMode = WrapMode.Once;

	private Vector3 initialRotation;

	void Start () {
		initialRotation = transform.rotation.eulerAngles;
		StartCoroutine(StartRotation());
	}
	
	/// <summary>
	/// A random speed or delay is picked once per run and overwrites the public field.
	/// </summary>
	IEnumerator StartRotation () {
		float t = 0;
		Vector3 temp = new Vector3();
		bool isRotating = true;

		if (isRotationSpeedRandom) {
			rotationSpeed = Random.Range (minRotationSpeed, maxRotationSpeed);
		}

		if (isStartRotationTimeRandom) {
			startRotatingDelay = Random.Range (minStartRotationDelay, maxStartRotationDelay);
		}

		yield return new WaitForSeconds (startRotatingDelay);

		while (isRotating) {
			// t is progress from 0 to 1, so at speed 2 one pass takes about half a second.
			t += Time.deltaTime * rotationSpeed;
			transform.eulerAngles = Vector3.Lerp(initialRotation, rotationTarget, t);
			
			if( t >= 1f ) {
				switch( wrapMode ) {
				case WrapMode.PingPong:
					temp = rotationTarget;
					rotationTarget = initialRotation;
					initialRotation = temp;
					t = 0;
					break;
				case WrapMode.Loop:
					t = 0;	
					break;
				default:
					isRotating = false;
					break;
				}
			}
			yield return null;
		}
	}
}

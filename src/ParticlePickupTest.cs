/*
 * Once a second, turns the mouse position into a viewport point and has RewardParticleHelper emit
 * particles at the matching world point.
 */
using UnityEngine;
using System.Collections;

public class ParticlePickupTest : MonoBehaviour 
{
	Vector3 pos;
	
	private void Start()
	{
		StartCoroutine(UpdateEmitPosition());
	}
	
	private IEnumerator UpdateEmitPosition()
	{
		while(true)
		{
			// Get position on screen relative to bottom left corner
			pos = Input.mousePosition;
			// Dividing by the screen size gives 0–1 values; on a 1920×1080 screen, a mouse at
			// (960, 270) becomes (0.5, 0.25).
			pos.x = Mathf.Clamp01(pos.x / Screen.width);
			pos.y = Mathf.Clamp01(pos.y / Screen.height);
			
			Debug.Log("Position " + Camera.main.ViewportToWorldPoint(pos));
			RewardParticleHelper.Instance.EmitParticle(Camera.main.ViewportToWorldPoint(pos));
			
			yield return new WaitForSeconds(1f);
		}
	}
}

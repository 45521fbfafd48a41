/*
 * Moves a particle effect to the current touch or mouse position and plays it while input is held,
 * stopping it otherwise. Screen coordinates are divided by the screen size and clamped to 0–1
 * viewport values, then turned into world points through the UI camera. With an orthographic
 * camera, the local position is rounded to whole units.
 */
using UnityEngine;

public class TouchParticle : MonoBehaviour
{	
	private bool isRunning = false;
	private bool _isRunning = false;
	private Transform mTrans;    
    private Vector3 pos = Vector3.zero;
	private Camera currentCam;
	
	// Use this for initialization
	void Start () 
	{	
		mTrans = transform;
		currentCam = UICamera.currentCamera;
	}
	
	// Update is called once per frame
	void Update () 
	{		
		// The UI camera may not exist yet at Start, so Update tries again each frame and does
		// nothing until it has one.
		if (currentCam == null)
		{
			Debug.Log ("Current camera null");
			currentCam = UICamera.currentCamera;
			if (currentCam == null)
			{
				return;
			}
		}
		

		if (Input.GetMouseButton(0) || Input.touchCount > 0)
		{
			if (Input.touchCount > 0)
			{
				// Only the first touch is followed, and touch input wins over the mouse.
				pos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y);
				pos.x = Mathf.Clamp01(pos.x / Screen.width);
				pos.y = Mathf.Clamp01(pos.y / Screen.height);
				mTrans.position = currentCam.ViewportToWorldPoint(pos);
			}
			else
			{
				pos = Input.mousePosition;
				pos.x = Mathf.Clamp01(pos.x / Screen.width);
				pos.y = Mathf.Clamp01(pos.y / Screen.height);
				mTrans.position = currentCam.ViewportToWorldPoint(pos);
			}
			ptSystem.Play(true);
		}
		else
		{
			ptSystem.Stop(true);
			return;
		}
		
		// Round the position in orthographic mode to nearest pixel
		if(currentCam.isOrthoGraphic)
		{
			Vector3 position = mTrans.localPosition;
			position.x = Mathf.Round(position.x);
			position.y = Mathf.Round(position.y);
			mTrans.localPosition = position;
		}
	}

	public ParticleSystem ptSystem;
}

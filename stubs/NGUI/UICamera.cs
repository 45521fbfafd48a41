// Stand-in for NGUI's UICamera, UIRoot and RealTime: no event system (the host sends OnClick and the like by
// SendMessage); the camera's static values are plain fields.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static Camera uiCamera;

	// The camera on the UICamera's object once it has woken, else the main camera.
	public static Camera currentCamera
	{
		get { return uiCamera != null ? uiCamera : Camera.main; }
		set { uiCamera = value; }
	}

	public static GameObject fallThrough;
	public static RaycastHit lastHit;

	void Awake()
	{
		Camera own = GetComponent<Camera>();
		if (own != null) uiCamera = own;
	}
}

public class UIRoot : MonoBehaviour
{
	// UI units per screen pixel: the stand-in's UI is pixel-perfect.
	public static float GetPixelSizeAdjustment(GameObject go) { return 1f; }
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
}

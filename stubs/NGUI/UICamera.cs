// Stand-in for NGUI's UICamera, UIRoot and RealTime: no event system (the host sends OnClick and the like by
// SendMessage; drags and typing go through Drag and Type); the camera's static values are plain fields.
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

	// The host's drag and drop: pressed on dragged, released over target, which then gets OnDrop with the dragged
	// object. No drag starts from an object whose UIDragDropItem is off or missing; a collider that is off takes no
	// touch at either end. Answers whether the drop was sent.
	public static bool Drag(GameObject dragged, GameObject target)
	{
		UIDragDropItem item = dragged.GetComponent<UIDragDropItem>();
		if (item == null || !item.enabled || !EngineHost.Touchable(dragged) || !EngineHost.Touchable(target)) return false;
		target.SendMessage("OnDrop", dragged);
		return true;
	}

	// The host's typing into an input field: the UIInput's value becomes the text. Answers false without one.
	public static bool Type(GameObject field, string text)
	{
		UIInput input = field.GetComponent<UIInput>();
		if (input == null) return false;
		input.value = text;
		return true;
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

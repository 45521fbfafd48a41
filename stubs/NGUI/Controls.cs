// Stand-in for NGUI's controls (UIButtonColor, UIButton, UIToggle, UIInput, UIEventListener, UIDragDropItem):
// value holders that run their EventDelegate lists. NGUI's camera role (sending OnClick to the touched object) is
// the host's, by SendMessage.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public Color defaultColor = Color.white;

	// Colours the widget on this object: defaultColor when enabled, grey when not (immediate: there is no fade).
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.color = shouldBeEnabled ? defaultColor : new Color(0.5f, 0.5f, 0.5f, defaultColor.a);
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool clickable = true;

	// Follows the collider when there is one, as NGUI's does.
	public bool isEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return enabled && (c != null ? c.enabled : clickable);
		}
		set
		{
			clickable = value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			UpdateColor(value, true);
		}
	}

	public void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();

	// Toggles of the same non-zero group act as radio buttons: turning one on turns the others off.
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool isActive;

	public bool value
	{
		get { return isActive; }
		set
		{
			if (isActive == value) return;
			isActive = value;
			if (value && group != 0)
			{
				foreach (UIToggle other in list.ToArray())
				{
					if (other != this && other.group == group) other.value = false;
				}
			}
			EventDelegate.Execute(onChange);
		}
	}

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }

	void OnClick()
	{
		if (group == 0 || !value) value = !value;
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	string text = "";

	// The label shows the value, as NGUI's does.
	public string value
	{
		get { return label != null ? label.text : text; }
		set
		{
			text = value;
			if (label != null) label.text = value;
		}
	}

	public void Submit() { EventDelegate.Execute(onSubmit); }
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}
}

public class UIDragDropItem : MonoBehaviour
{
}

// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIPanel, UIAtlas):
// value holders only; nothing is laid out or drawn.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	// NGUI refreshes the widget here; there is nothing to refresh in the stand-in.
	public void Update() { }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public bool autoResizeBoxCollider;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UILabel : UIWidget
{
	public string text = "";

	// No font is laid out, so the printed text takes no room.
	public Vector2 printedSize { get { return new Vector2(0f, 0f); } }

	// No layout: no link lies under any position.
	public string GetUrlAtPosition(Vector3 worldPos) { return null; }

	public void MarkAsChanged() { }
}

public class UIPanel : UIRect
{
	public int depth;

	// An unclipped panel views the whole screen.
	public Vector2 GetViewSize() { return new Vector2(Screen.width, Screen.height); }
}

public class UIAtlas : MonoBehaviour
{
	// A reference atlas points at the atlas that stands in for it (ResolutionAliasSwitcher2 switches it).
	public UIAtlas replacement;
}

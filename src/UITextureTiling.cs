using UnityEngine;

public class UITextureTiling : MonoBehaviour {

    [SerializeField]
    private UITexture texture;

    void Update()
    {
        Rect tempRect = texture.uvRect;
        // Scrolls the UV rect vertically at 4 units per second.
        tempRect.y += Time.deltaTime * 4;
        texture.uvRect = tempRect;
    }
}

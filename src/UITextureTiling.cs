/*
 * Shifts the UITexture's uvRect along y by 4 units per second; at 60 fps that is about 0.067 per
 * frame.
 */
using UnityEngine;

public class UITextureTiling : MonoBehaviour {

    [SerializeField]
    private UITexture texture;

    void Update()
    {
        Rect uvRect = texture.uvRect;
        uvRect.y += Time.deltaTime * 4;
        texture.uvRect = uvRect;
    }
}

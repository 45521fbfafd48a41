/*
 * Scrolls the renderer's texture vertically by 4 offset units per second of game time.
 */
using UnityEngine;

public class TextureTiling : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
        float offset = Time.time * 4;

        renderer.material.mainTextureOffset = new Vector2(0, offset);
	}
}

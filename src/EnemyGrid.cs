using UnityEngine;

/// <summary>
/// The slots enemies stand on. Slots are numbered row by row from the top left, so with 3 columns
/// 0 to 2 is the top row and 4 the centre of the second row.
/// </summary>
public class EnemyGrid : MonoBehaviour {

	public int columns = 3;
	public float columnSpacing = 1.8f;
	public float rowSpacing = 1.8f;

	/// <summary>
	/// The row of slots is centred on this object; rows go down from it.
	/// </summary>
	public Vector3 GetPosition(int index) {
		float x = ((index % columns) - (columns - 1) * 0.5f) * columnSpacing;
		float y = -(index / columns) * rowSpacing;

		return transform.position + new Vector3(x, y, 0f);
	}
}

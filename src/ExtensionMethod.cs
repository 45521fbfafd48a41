using UnityEngine;

public static class ExtensionMethod {

	/// <summary>
	/// Distance in the XY plane only, with z ignored: (0,0,5) to (3,4,-2) gives 5.
	/// </summary>
	public static float DistanceXY(this Vector3 v, Vector3 a) {
		Vector2 origin = new Vector2(v.x, v.y);
		Vector2 target = new Vector2(a.x, a.y);

		return Vector2.Distance(origin, target);
	}

	public static Vector2 GetVector2XY(this Vector3 v) {
		return new Vector2(v.x, v.y);
	}

	public static Vector2 GetVector2XYRelativeToScreen(this Vector3 v) {
		// Scales screen pixels to a 1536 x 2048 reference. On a 768 x 1024 screen, (384, 512)
		// becomes (768, 1024).
		return new Vector2(v.x / Screen.width * Constants.RelativeScreenWidth, v.y / Screen.height * Constants.RelativeScreenHeight);
	}

	public static Vector2 GetVector2XYRelativeToScreen(this Vector2 v) {
		return new Vector2(v.x / Screen.width * Constants.RelativeScreenWidth, v.y / Screen.height * Constants.RelativeScreenHeight);
	}

	public static Vector3 GetVector3(this Vector2 v) {
		return new Vector3(v.x, v.y, 0);
	}


	/// <summary>
	/// A better lookat class
	/// </summary>
	public static void LookAt2D( this Transform t, Vector3 target )
	{
		Vector3 diff	= target - t.position;
		// Angle from +x toward the target, in degrees. Rotating about z points the transform's
		// right axis at the target, so a target straight above gives 90.
		float atan2		= Mathf.Atan2( diff.y, diff.x ) * Mathf.Rad2Deg;
		t.rotation 		= Quaternion.AngleAxis( atan2, Vector3.forward );
	}

	/// <summary>
	/// Shortcut for transform's local position's x += value
	/// </summary>
	public static void AddLocalPositionX( this Transform t, float x )
	{
		t.localPosition = new Vector3(t.localPosition.x + x, t.localPosition.y, t.localPosition.z);
	}
	
	/// <summary>
	/// Shortcut for transform's local position's y += value
	/// </summary>
	public static void AddLocalPositionY( this Transform t, float y )
	{
		t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y + y, t.localPosition.z);
	}
	
	/// <summary>
	/// Shortcut for transform's local position's z += value
	/// </summary>
	public static void AddLocalPositionZ( this Transform t, float z )
	{
		t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, t.localPosition.z + z);
	}
	
	/// <summary>
	/// Shortcut for transform's local position += value
	/// </summary>
	public static void OffsetLocalPosition( this Transform t, Vector3 offset )
	{
		t.localPosition = new Vector3(t.localPosition.x + offset.x, t.localPosition.y + offset.y, t.localPosition.z + offset.z);
	}
	

	
}

/*
 * Pans the map by setting this object's local position so that a world point is framed, with x and
 * y clamped by MapInputHelper, either instantly or tweened over transitionDuration. Later
 * duplicates are destroyed.
 */
using UnityEngine;

public class MapNavigationHelper : MonoBehaviour {

	public static MapNavigationHelper Instance {get; private set;}

	public float transitionDuration = 0.3f;

	void Awake(){
		if(Instance != null){
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	public void LookAt(Vector3 pos, bool isInstant = false){
		// Converts the point to parent space and keeps the current z, so only x and y change.
		Vector3 targetPos =  transform.parent.InverseTransformPoint(pos);
		targetPos.z = transform.localPosition.z;
		MapInputHelper.Instance.CapX(ref targetPos.x);
		MapInputHelper.Instance.CapY(ref targetPos.y);

		if(isInstant){
			transform.localPosition = targetPos;
		}else{
			TweenPosition.Begin(gameObject, transitionDuration, targetPos);
		}
	}

}

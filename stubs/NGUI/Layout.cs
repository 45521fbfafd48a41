// Stand-in for NGUI's layout components (UIGrid, UIScrollView, UICenterOnChild): they hold their values and lay
// nothing out.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public bool sorted;

	public void Reposition() { }
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;

	// The child shown in the centre; a scene or test may set it, as a drag would.
	public GameObject centeredObject;

	// Keeps the centred child if it is still an active child here, else takes the first active child; then reports.
	public void Recenter()
	{
		if (centeredObject == null || !centeredObject.activeSelf || centeredObject.transform.parent != transform)
		{
			centeredObject = null;
			for (int i = 0; i < transform.childCount; i++)
			{
				if (transform.GetChild(i).gameObject.activeSelf)
				{
					centeredObject = transform.GetChild(i).gameObject;
					break;
				}
			}
		}
		if (onFinished != null) onFinished();
	}
}

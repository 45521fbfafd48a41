/*
 * Completing the death animation deactivates the parent object, and completing the spawn animation
 * starts this object's PawnAnimHelper float.
 */
using UnityEngine;

public class EnemyAnimCallback : MonoBehaviour 
{
	public void DeadAnimComplete ()
	{
		this.transform.parent.gameObject.SetActive (false);
	}

	public void SpawnAnimComplete ()
	{
		this.GetComponent<PawnAnimHelper> ().DoFloat ();
	}
}

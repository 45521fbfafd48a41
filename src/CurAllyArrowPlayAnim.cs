/*
 * Plays the assigned arrow animation on request, and on a separate request starts a coroutine that
 * deactivates the parent object one second later.
 */
using UnityEngine;
using System.Collections;

public class CurAllyArrowPlayAnim : MonoBehaviour {

    public Animation curAllyArrowAnim;
    
    public void PlayArrowAnim()
    {
        curAllyArrowAnim.Play();
    }

    IEnumerator DisableParent()
    {
        yield return new WaitForSeconds(1.0f);
        // The parent is deactivated, not this object, so everything under that parent hides with
        // it.
        transform.parent.gameObject.SetActive(false);
    }

    public void DisableGO()
    {
        StartCoroutine(DisableParent());
    }
}

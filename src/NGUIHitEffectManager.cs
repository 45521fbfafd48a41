/*
 * Shows short-lived UI markers for bounce, pierce and critical hits over world positions. Each
 * Show method takes the first inactive object from its inspector list, moves it to the UI point
 * over the world position and activates it. It then starts a coroutine that hides the marker after
 * 2.5 seconds. When every object in a list is active, the request is dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGUIHitEffectManager : MonoBehaviour {

    /// <summary>
    /// Awake overwrites this field, so the last instance to wake wins.
    /// </summary>
    public static NGUIHitEffectManager Instance;

    public List<GameObject> bounceEffects;

    public List<GameObject> pierceEffects;

    public List<GameObject> criticalEffects;

    Camera mainCamera;

    Camera uiCamera;

    WaitForSeconds hideDelay;

	void Awake ()
    {
        Instance = this;
	}

    void Start()
    {
        // One WaitForSeconds is shared by all hide coroutines. It is created in Start, so an
        // effect shown before Start waits on null and hides on the next frame.
        hideDelay = new WaitForSeconds(2.5f);
    }

    /// <summary>
    /// The main camera turns the world point into viewport coordinates, z is set one unit past the
    /// UI camera's near plane so the point lies in front of it, and the UI camera maps it back to
    /// world space. Both cameras are looked up once and then cached.
    /// </summary>
    Vector3 GetUiPositionFromWorldPosition(Vector3 pos)
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }

        if (uiCamera == null)
        {
            uiCamera = UICamera.currentCamera;
        }

        Vector3 uiPos = mainCamera.WorldToViewportPoint(pos);
        uiPos.z = uiCamera.nearClipPlane + 1f;

        return uiCamera.ViewportToWorldPoint(uiPos);
    }

    IEnumerator DisableBounceEffect(int index)
    {
        yield return hideDelay;

        bounceEffects[index].SetActive(false);
    }

    public void ShowBounceEffect(Vector3 pos)
    {
        for (int i = 0; i < bounceEffects.Count; i++)
        {
            if (!bounceEffects[i].activeSelf)
            {
                bounceEffects[i].transform.position = GetUiPositionFromWorldPosition(pos);
                bounceEffects[i].SetActive(true);

                StartCoroutine(DisableBounceEffect(i));

                return;
            }
        }
    }

    IEnumerator DisablePierceEffect(int index)
    {
        yield return hideDelay;

        pierceEffects[index].SetActive(false);
    }

    public void ShowPierceEffect(Vector3 pos)
    {
        for (int i = 0; i < pierceEffects.Count; i++)
        {
            if (!pierceEffects[i].activeSelf)
            {
                pierceEffects[i].transform.position = GetUiPositionFromWorldPosition(pos);
                pierceEffects[i].SetActive(true);

                StartCoroutine(DisablePierceEffect(i));

                return;
            }
        }
    }

    IEnumerator DisableCriticalEffect(int index)
    {
        yield return hideDelay;

        criticalEffects[index].SetActive(false);
    }

    public void ShowCriticalEffect(Vector3 pos)
    {
        for (int i = 0; i < criticalEffects.Count; i++)
        {
            if (!criticalEffects[i].activeSelf)
            {
                criticalEffects[i].transform.position = GetUiPositionFromWorldPosition(pos);
                criticalEffects[i].SetActive(true);

                StartCoroutine(DisableCriticalEffect(i));

                return;
            }
        }
    }


}

/*
 * Controls the background scroll by changing the playback speed of one legacy animation clip.
 * Speed 1 starts it, an optional coroutine slows it late in a given duration, and speed 0 stops
 * it.
 */
using UnityEngine;
using System.Collections;

public class BackgroundScroll : MonoBehaviour
{
    public void StartScroll()
    {
        animation["TheySawMeScrollingAnim"].speed = 1.0f;
    }

    private IEnumerator SlowDownScroll(float duration)
    {
        // The slowdown begins at 85% of the duration. For example, 10 seconds gives 8.5 seconds at
        // full speed before the clip drops to 0.35.
        float startSlowdownTime = duration * 0.85f;

        yield return new WaitForSeconds(startSlowdownTime);

        animation["TheySawMeScrollingAnim"].speed = 0.35f;
    }

    public void StartScroll(float duration)
    {
        animation["TheySawMeScrollingAnim"].speed = 1.0f;
        StartCoroutine(SlowDownScroll(duration));
    }

    public void StopScroll()
    {
        // Cancels a pending slowdown first. Otherwise it could fire after the stop and set the
        // speed back to 0.35, which would restart the scroll.
        StopAllCoroutines();
        animation["TheySawMeScrollingAnim"].speed = 0.0f;
    }
}

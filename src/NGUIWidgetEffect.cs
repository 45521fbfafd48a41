/*
 * Fades an NGUI widget's alpha with coroutines and can restore the colour, alpha and size recorded
 * in Awake. Each fade starts from the current alpha, so overlapping calls run side by side, each
 * writing alpha every frame. Disabling the component stops them all.
 */
using UnityEngine;
using System.Collections;

public class NGUIWidgetEffect : MonoBehaviour 
{
    public UIWidget widget;
    private Color initialColor;
    private float initialAlpha;
    private int initialWidth;
    private int initialHeight;
    /// <summary>
    /// Seconds used by the parameterless FadeIn and FadeOut.
    /// </summary>
    float defaultDuration = 0.5f;

	// Use this for initialization
    void Awake () 
    {
        if (widget == null)
        {
            widget = GetComponent<UIWidget>();
        }

        initialColor = widget.color;
        initialAlpha = widget.alpha;
        initialWidth = widget.width;
        initialHeight = widget.height;
	}

    void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator StartFade(bool fadeIn, float duration) 
    {
        float targetAlpha;
        if (fadeIn)
        {
            targetAlpha = 1;
        }
        else
        {
            targetAlpha = 0;
        }
        float t = 0.0f;
        float startingAlpha = widget.alpha;
        while (true)
        {
            // t grows by the frame's share of the duration, e.g. 0.25 s at 60 fps adds about 0.067
            // per frame and reaches 1 after about 15 frames; a zero duration makes t infinite, and
            // Lerp clamps straight to the target.
            t += Time.deltaTime / duration;
            widget.alpha = Mathf.Lerp(startingAlpha, targetAlpha, t);
            yield return null;

            // The check comes after the yield, so the clamped target alpha is written before the
            // loop ends.
            if (t >= 1.0)
            {
                break;
            }
        }

    }

    public void FadeIn(float duration)
    {
        StartCoroutine(StartFade(true, duration));
    }

    public void FadeIn()
    {
        FadeIn(defaultDuration);
    }

    public void FadeOut(float duration)
    {
        StartCoroutine(StartFade(false, duration));
    }

    public void FadeOut()
    {
        FadeOut(defaultDuration);
    }

    private IEnumerator StartFadeOutFadeIn(
        float fadeOutDuration, float fadeInDuration, float delayBetweenFade)
    {
        // Each stage waits for the one before it to finish.
        yield return StartCoroutine(StartFade(false, fadeOutDuration));
        yield return new WaitForSeconds(delayBetweenFade);
        yield return StartCoroutine(StartFade(true, fadeInDuration));
    }

    public void FadeOutFadeIn(
        float fadeOutDuration, float fadeInDuration, float delayBetweenFade)
    {
        StartCoroutine(StartFadeOutFadeIn(fadeOutDuration, fadeInDuration, delayBetweenFade));
    }

    public void ResetAllEffects()
    {
        widget.color = initialColor;
        widget.alpha = initialAlpha;
        widget.width = initialWidth;
        widget.height = initialHeight;
    }
}

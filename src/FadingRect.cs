/*
 * Shows a label on a canvas group that fades in, holds and fades out, then runs an optional
 * callback; starting a new fade cancels any running one.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class FadingRect : MonoBehaviour
{
    #region Variables
    [SerializeField]
    CanvasGroup CanvasGroup;

    [SerializeField]
    Text Label;
    #endregion

    #region Methods
    public void SetFadingText(string text)
    {
        Label.text = text;
    }

    /// <summary>
    /// Alpha rises over the first half of duration, is left as is during pause, then falls over the
    /// second half; duration 2 and pause 1 fade in over 0–1 s, hold until 2 s and fade out by 3 s.
    /// </summary>
    IEnumerator Fade(float duration, float pause, Action finishCallback)
    {
        float elapsed = 0f;
        float halfDuration = duration / 2f;
        float totalDuration = duration + pause;

        while (elapsed < totalDuration)
        {
            elapsed += Time.deltaTime;

            // Clamping lets the final frame reach alpha 0 exactly.
            if (elapsed > totalDuration)
                elapsed = totalDuration;

            if (elapsed < halfDuration)
            {
                CanvasGroup.alpha = elapsed / halfDuration;
            }
            else if (elapsed >= halfDuration + pause)
            {
                CanvasGroup.alpha = 1f - (elapsed - halfDuration - pause) / halfDuration;
            }

            yield return new WaitForEndOfFrame();
        }

        if (finishCallback != null)
            finishCallback();
    }

    public void StartFading(float duration, float pause, Action finishCallback)
    {
        CanvasGroup.alpha = 0f;
        StopAllCoroutines();
        StartCoroutine(Fade(duration, pause, finishCallback));
    }
    #endregion
}

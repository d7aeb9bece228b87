// Stand-in for the pTween coroutine tweening helper (pTween.To, pTween.Then).
using System;
using System.Collections;
using UnityEngine;

public static class pTween
{
    public static IEnumerator To(float duration, Action<float> callback)
    {
        return To(duration, 0f, 1f, callback, true);
    }

    public static IEnumerator To(float duration, float startValue, float endValue, Action<float> callback)
    {
        return To(duration, startValue, endValue, callback, true);
    }

    // The first step calls back with startValue before any time passes; each later step first
    // adds that frame's delta time. The last call always passes endValue exactly.
    public static IEnumerator To(float duration, float startValue, float endValue, Action<float> callback, bool scaledTime)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            float t = elapsed / duration;
            callback(startValue + (endValue - startValue) * t);
            yield return null;
            elapsed += scaledTime ? Time.deltaTime : Time.unscaledDeltaTime;
        }
        callback(endValue);
    }

    public static IEnumerator Then(IEnumerator first, Action then)
    {
        while (first.MoveNext()) yield return first.Current;
        then();
    }

    public static IEnumerator Then(IEnumerator first, IEnumerator second)
    {
        while (first.MoveNext()) yield return first.Current;
        while (second.MoveNext()) yield return second.Current;
    }

    // The delay counts scaled time one frame at a time; a delay of 0 or less does not wait.
    public static IEnumerator Then(IEnumerator first, float delay, Action then)
    {
        while (first.MoveNext()) yield return first.Current;
        float waited = 0f;
        while (waited < delay)
        {
            yield return null;
            waited += Time.deltaTime;
        }
        then();
    }
}

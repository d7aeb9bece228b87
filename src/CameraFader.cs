using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The three effects over the camera: black (a fade of the whole screen), eyes (closing eyelids)
/// and circle (an iris closing on a world position or a transform). Each value runs from 0
/// (clear) to 1 (covered) and is either set at once or animated on the engine's unscaled clock,
/// so fades also run while the game is paused. Drawing the values is the camera's part.
/// </summary>
public class CameraFader : KeyboardSportsSingleton<CameraFader>
{
    [SerializeField] private float fadeSeconds = 1f;
    [SerializeField] private float eyesSeconds = 1f;

    private float blackValue;
    private float closedEyesValue;
    private float circleValue;
    private bool eyesShut;

    // The circle closes on circleTarget when one is set, else on circlePosition.
    private Vector3 circlePosition;
    private Transform circleTarget;

    private enum Effect { Black, Eyes, Circle }

    private readonly Coroutine[] animations = new Coroutine[3];

    public bool IsAnimating
    {
        get { return animations[0] != null || animations[1] != null || animations[2] != null; }
    }

    public bool AreEyesBlack
    {
        get { return eyesShut; }
    }

    /// <summary>
    /// Fades the black in or out; clearing it clears a closed circle too, over the same fade.
    /// </summary>
    public void SetBlack(bool black = true, bool instant = false)
    {
        Animate(Effect.Black, blackValue, black ? 1f : 0f, instant ? 0f : fadeSeconds, v => blackValue = v, null);
        if (!black)
        {
            Animate(Effect.Circle, circleValue, 0f, instant ? 0f : fadeSeconds, v => circleValue = v, null);
        }
    }

    public void SetEyesBlack(bool black, bool instant)
    {
        eyesShut = black;
        Animate(Effect.Eyes, closedEyesValue, black ? 1f : 0f, instant ? 0f : eyesSeconds, v => closedEyesValue = v, null);
    }

    /// <summary>
    /// Sets how far the eyes are closed at once, stopping any eye animation.
    /// </summary>
    public void SetClosedEyesValue(float value)
    {
        Animate(Effect.Eyes, closedEyesValue, value, 0f, v => closedEyesValue = v, null);
    }

    public void SetCircleBlack(bool black)
    {
        circleTarget = null;
        Animate(Effect.Circle, circleValue, black ? 1f : 0f, 0f, v => circleValue = v, null);
    }

    public void OpenEyes(float duration = 1, Action onDone = null)
    {
        TakeOverBlack();
        eyesShut = false;
        Animate(Effect.Eyes, closedEyesValue, 0f, duration, v => closedEyesValue = v, onDone);
    }

    /// <summary>
    /// Opens the eyes with most of the opening early on (an ease-out), where OpenEyes opens them
    /// evenly.
    /// </summary>
    public void OpenEyesFast(float duration)
    {
        TakeOverBlack();
        eyesShut = false;
        float from = closedEyesValue;
        Animate(Effect.Eyes, 0f, 1f, duration, t => closedEyesValue = Mathf.Lerp(from, 0f, 1f - (1f - t) * (1f - t)), null);
    }

    public void CloseEyes(float duration = 1, Action onDone = null)
    {
        eyesShut = true;
        Animate(Effect.Eyes, closedEyesValue, 1f, duration, v => closedEyesValue = v, onDone);
    }

    /// <summary>
    /// Blinks (closes and opens the eyes), then closes them for good, each a third of the duration.
    /// </summary>
    public void BlinkEyes(float duration)
    {
        eyesShut = true;
        float from = closedEyesValue;
        Animate(Effect.Eyes, 0f, 3f, duration, t => closedEyesValue = t < 1f ? Mathf.Lerp(from, 1f, t) : t < 2f ? Mathf.Lerp(1f, 0f, t - 1f) : Mathf.Lerp(0f, 1f, t - 2f), null);
    }

    public void CloseCircle(Vector3 worldPosition, Vector3 offset, float duration = 0.65f)
    {
        circleTarget = null;
        circlePosition = worldPosition + offset;
        Animate(Effect.Circle, circleValue, 1f, duration, v => circleValue = v, null);
    }

    /// <summary>
    /// Closes the circle on the target, following it while the circle closes.
    /// </summary>
    public void CloseCircle(Transform target, float duration)
    {
        circleTarget = target;
        Animate(Effect.Circle, circleValue, 1f, duration, v => circleValue = v, null);
    }

    /// <summary>
    /// Opening eyes take over the black: they start at least as closed as the black covered, and
    /// the black clears at once, so the scene shows as they open.
    /// </summary>
    private void TakeOverBlack()
    {
        closedEyesValue = Mathf.Max(closedEyesValue, blackValue);
        Animate(Effect.Black, blackValue, 0f, 0f, v => blackValue = v, null);
    }

    /// <summary>
    /// Stops the effect's running animation, then sets the value at once (no duration) or
    /// animates it; onDone is called once the value has reached its target.
    /// </summary>
    private void Animate(Effect effect, float from, float to, float duration, Action<float> set, Action onDone)
    {
        int i = (int)effect;
        if (animations[i] != null)
        {
            StopCoroutine(animations[i]);
            animations[i] = null;
        }

        if (duration <= 0f)
        {
            set(to);
            if (onDone != null) onDone();
            return;
        }

        animations[i] = StartCoroutine(AnimateRoutine(i, from, to, duration, set, onDone));
    }

    private IEnumerator AnimateRoutine(int i, float from, float to, float duration, Action<float> set, Action onDone)
    {
        yield return pTween.To(duration, from, to, set, false);

        animations[i] = null;
        if (onDone != null) onDone();
    }
}

/*
 * Plays a key-press highlight. Play starts the particle system, shows both highlight renderers and
 * snaps the object up to upYPos. A coroutine then slides it down to downYPos over moveSeconds and
 * hides the renderers again. Calling Play during a slide restarts the slide from the top.
 */
using System.Collections;
using UnityEngine;

public class KeyboardHighlight : MonoBehaviour
{
    [SerializeField] private Renderer highlightRenderer;
    [SerializeField] private Renderer highlightGrayRenderer;
    [SerializeField] private ParticleSystem highlightPS;
    [SerializeField] private float moveSeconds;
    [SerializeField] private float upYPos;
    [SerializeField] private float downYPos;

    /// <summary>
    /// Cached transform that the slide coroutine writes every frame.
    /// </summary>
    private Transform trans;

    private void Awake()
    {
        trans = transform;
        // Both renderers stay hidden until the first Play.
        highlightRenderer.enabled = false;
        highlightGrayRenderer.enabled = false;
    }

    public void Play()
    {
        highlightPS.Play();
        highlightRenderer.enabled = true;
        highlightGrayRenderer.enabled = true;
        trans.localPosition = new Vector3(trans.localPosition.x, upYPos, trans.localPosition.z);
        // Stops any earlier slide so that two coroutines never write the position at once. This
        // also ends every other coroutine running on this component.
        StopAllCoroutines();
        StartCoroutine(MoveKeyDown(moveSeconds));
    }

    private IEnumerator MoveKeyDown(float seconds)
    {
        float startTime = Time.time;
        float animationStatus = 0;

        while (animationStatus < 1)
        {
            animationStatus = (Time.time - startTime) / seconds;

            // Linear blend between the two heights. For example, with moveSeconds 0.5, upYPos 1
            // and downYPos 0, the ratio after 0.25 s is 0.5, so y is 0.5.
            float y = upYPos * (1 - animationStatus) + downYPos * animationStatus;

            trans.localPosition = new Vector3(trans.localPosition.x, y, trans.localPosition.z);

            yield return null;
        }

        highlightRenderer.enabled = false;
        highlightGrayRenderer.enabled = false;
    }
}

/*
 * Topples a board the first time anything collides with it. A two-second pTween.To drives its
 * local X rotation through FallOverCurve. At 1.6 seconds, its own AudioSource clip plays through
 * AudioManager at a lowered pitch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using KeyboardSports;

public class KnockOverBoard : MonoBehaviour
{
    public AnimationCurve FallOverCurve;

    private AudioSource _source;
    private bool _hasFallenOver;

    private void Start()
    {
        _source = gameObject.GetComponent<AudioSource>();
    }

    private void OnCollisionEnter(Collision other)
    {
        if (_hasFallenOver)
        {
            return;
        }

        // Set before starting, so later collisions don't start another fall.
        _hasFallenOver = true;

        StartCoroutine(FallDownRoutine());
    }

    IEnumerator FallDownRoutine()
    {
        StartCoroutine(pTween.To(2.0f, (t) =>
        {
            transform.localRotation = Quaternion.Euler(FallOverCurve.Evaluate(t), 0, 0);
        }));
        yield return new WaitForSeconds(1.6f);

        AudioManager.Instance.shortEffects.Play(_source.clip, s => 
        {
            s.pitch = 0.8f;
        });
    }
}

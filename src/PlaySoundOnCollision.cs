/*
 * Plays a random clip from AudioClips when the object collides, at most once every 0.2 s. The
 * first hit also starts a 3 s swing of the parent's X rotation driven by AnimationCurve. Hits
 * during the swing play at a fifth of the volume.
 */
using System.Collections;
using System.Collections.Generic;
using KeyboardSports;
using UnityEngine;

public class PlaySoundOnCollision : MonoBehaviour
{
    public AnimationCurve AnimationCurve;
    public List<AudioClip> AudioClips;
    private AudioSource _source;
    private float nextHitSound;
    /// <summary>
    /// Stays false while a swing is running, which both blocks a new swing and lowers hit volume.
    /// </summary>
    private bool _canGong = true;

    void Awake()
    {
        _source = GetComponent<AudioSource>();
    }

    void OnCollisionEnter(Collision collision)
    {
        var volume = .2f;
        if (_canGong)
        {
            volume = 1;
            _canGong = false;
            StartCoroutine(GongRoutine());
        }

        if (Time.time > nextHitSound)
        {
            nextHitSound = Time.time + .2f;
            AudioManager.Instance.shortEffects.Play(AudioClips, s =>
            {
                // In Unity, a lower priority value means higher priority, so this sound is less
                // likely to be cut.
                s.priority -= 10;
                s.transform.position = transform.position;
                // A swing-starting hit plays at 0.4–0.5 volume; later hits play at 0.08–0.1.
                s.volume = Random.Range(.4f, .5f) * volume;
                s.pitch = Random.Range(.94f, 1.1f);
            }, true);
        }
    }

    private IEnumerator GongRoutine()
    {
        yield return StartCoroutine(pTween.To(3,
            (t) =>
            {
                // The curve's output is used directly as degrees about the parent's X axis.
                transform.parent.localRotation = Quaternion.Euler(AnimationCurve.Evaluate(t), 0, 0);
            }));
        _canGong = true;
    }
}

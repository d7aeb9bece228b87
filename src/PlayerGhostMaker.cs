/*
 * Shows a tinted ghost standing on a keyboard key that plays random-pitched spawn and death
 * sounds. Awake tints every material and records the starting scale. Initialize places the ghost
 * on a key, restores its body and stores a death callback, so it can be set up again after dying.
 * Die shrinks the body while death particles play, then DieImmediate runs the callback once.
 */
using KeyboardSports;
using System;
using System.Collections.Generic;
using UnityEngine;
using static KeyboardSports.KeyboardVisualizer;

public class PlayerGhostMaker : MonoBehaviour
{
    [SerializeField] bool updateColor;
    /// <summary>
    /// Multiplied into each material's original colour, for example a white material tinted (1,
    /// 0.5, 0.5, 1) becomes (1, 0.5, 0.5, 1).
    /// </summary>
    [SerializeField] Color tint;

    [SerializeField] Renderer rend;
    [SerializeField] Transform body;
    [SerializeField] ParticleSystem deathParticles;
    [SerializeField] List<AudioClip> sfxSpawn;
    [SerializeField] List<AudioClip> sfxDie;

    private float shrinkDuration;

    Color[] cols;

    public KeyboardVisualizer.VisualKey key;
    public bool alive = true;

    Action<PlayerGhostMaker> deathCallback;

    /// <summary>
    /// Taken from the root transform in Awake, but applied to body in Initialize and used as the
    /// full width when shrinking.
    /// </summary>
    private Vector3 startLocalScale = Vector3.zero;

    private void Awake()
    {
        cols = new Color[rend.materials.Length];

        for (int i = 0; i < rend.materials.Length; i++)
        {
            rend.materials[i] = rend.materials[i];
            cols[i] = rend.materials[i].color;
            rend.materials[i].color = cols[i] * tint;
        }

        startLocalScale = transform.localScale;
        alive = true;
    }

    public void Initialize(KeyboardVisualizer.VisualKey key, Action<PlayerGhostMaker> deathCallback, float sfxVolume = 1f)
    {
        AudioManager.Instance.shortEffects.Play(sfxSpawn, s =>
        {
            s.volume = sfxVolume;
            s.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        });

        transform.position = key.transform.position;
        body.localScale = startLocalScale;
        this.deathCallback = deathCallback;
        this.key = key;
        alive = true;

        gameObject.SetActive(true);
    }

    /// <summary>
    /// The alive check makes repeated calls do nothing. The chain shrinks body's x from full to 0
    /// over shrinkDur, sets body's scale to zero, then calls DieImmediate after a further delay of
    /// the particles' main duration minus shrinkDur; with a 2 s duration and shrinkDur 0.5 that
    /// delay is 1.5 s.
    /// </summary>
    public void Die(float shrinkDur, float sfxVolume = 1f)
    {
        if (!alive) return;

        alive = false;
        deathParticles.Play();

        AudioManager.Instance.shortEffects.Play(sfxDie, s =>
        {
            s.volume = sfxVolume;
            s.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        });

        StartCoroutine(pTween.Then(
            pTween.Then(
                pTween.To(shrinkDur, t => {
                    body.localScale = new Vector3(startLocalScale.x * (1 - t), transform.localScale.y, transform.localScale.z);
                }),
                0,
                () => {
                    body.localScale = Vector3.zero;
                }),
            deathParticles.main.duration - shrinkDur,
            () => { DieImmediate(); }));
    }

    /// <summary>
    /// Stopping coroutines ends any shrink still running. Clearing the callback after invoking it
    /// means it fires once per Initialize.
    /// </summary>
    private void DieImmediate()
    {
        StopAllCoroutines();

        body.localScale = Vector3.zero;

        if (deathCallback != null)
        {
            deathCallback(this);
            deathCallback = null;
        }
    }
}

/*
 * Spawns Confetti prefab instances around its own position in bursts, each burst with one shoot
 * sound. A key press gives 20 pieces, at most every 0.5 s; it can be any key or only KeySpawner.
 * spawnAutomatically adds 10 pieces every 3 s, and each RemoteSpawn call adds 10 more. Every piece
 * goes into a list and is subscribed to its OnSucked event, whose handler unsubscribes and removes
 * it. That way GetNearest and HasConfetti stop seeing pieces once they are sucked in or expire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConfettiSpawner : MonoBehaviour
{
    [SerializeField]
    private Confetti confettiPrefab;

    [SerializeField]
    private floatRange amount = default;

    [SerializeField]
    private float offsetMagnitude = 1;

    [SerializeField]
    private bool spawnAutomatically = true;

    [SerializeField]
    private bool useLocalDirection;
    [SerializeField] private List<AudioClip> confettiShootSounds;


    [Header("Specific key spawn")]
    [SerializeField] private bool SpawnOnSpecificKey;
    [SerializeField] private KeyCode KeySpawner;

    private List<Confetti> confettis;
    private float nextSpawn;
    private float nextSlowSpawn;

    private void Awake()
    {
        confettis = new List<Confetti>();
    }

    public Confetti GetNearest(Vector3 position)
    {
        // An empty list gives null, so callers must check the result before using it.
        if (confettis.Count == 0) { return null; }

        var closestConfetti = confettis[0];
        float minDist = float.PositiveInfinity;
        foreach (var confetti in confettis)
        {
            var dist = Vector3.Distance(confetti.transform.position, position);
            if (dist < minDist)
            {
                minDist = dist;
                closestConfetti = confetti;
            }
        }

        return closestConfetti;
    }

    private void Update()
    {
        // With SpawnOnSpecificKey set, only KeySpawner triggers a burst; otherwise any key down
        // does.
        var test = SpawnOnSpecificKey ? Input.GetKeyDown(KeySpawner): Input.anyKeyDown;

        if (test && Time.time > nextSpawn)
        {
            nextSpawn = Time.time + 0.5f;

            for (int i = 0; i < 20; i++)
            {
                SpawnConfetti();
            }

            PlaySound();
        }

        if (spawnAutomatically && Time.time > nextSlowSpawn)
        {
            nextSlowSpawn = Time.time + 3f;

            for (int i = 0; i < 10; i++)
            {
                SpawnConfetti();
            }

            PlaySound();
        }
    }

    public void RemoteSpawn()
    {
        for (int i = 0; i < 10; i++)
        {
            SpawnConfetti();
        }

        PlaySound();
    }

    private void PlaySound()
    {
        if (confettiShootSounds.Count > 0)
        {
            // The configure callback is empty, so the clip plays with whatever settings
            // shortEffects gives it.
            KeyboardSports.AudioManager.Instance.shortEffects.Play(confettiShootSounds, s =>
            {

            });
        }
    }

    private void SpawnConfetti()
    {
        if (confettiPrefab == null)
        {
            return;
        }

        var offset = new Vector3(UnityEngine.Random.Range(-offsetMagnitude, offsetMagnitude), 0, UnityEngine.Random.Range(-offsetMagnitude, offsetMagnitude));

        var confetti = Instantiate(confettiPrefab, transform.position +offset, Quaternion.identity);

        if(useLocalDirection)
            confetti.baseVelocity = transform.forward;
        else
        {
            var spawnForce = new Vector3(-8f, 5f, UnityEngine.Random.Range(-0.4f, 0.2f));
            confetti.baseVelocity = spawnForce;
        }

        // Covers a spawn that happens before Awake has created the list.
        if (confettis == null)
        {
            confettis = new List<Confetti>();
        }

        confettis.Add(confetti);
        confetti.OnSucked += NewConfetti_OnSucked;
    }

    private void NewConfetti_OnSucked(Confetti confetti)
    {
        // Unsubscribing here means a piece that raises OnSucked again is not removed a second
        // time.
        confetti.OnSucked -= NewConfetti_OnSucked;
        confettis.Remove(confetti);
    }

    public bool HasConfetti()
    {
        return confettis.Count > 0;
    }
}

/*
 * Gives a spawned confetti piece a random material, launch velocity and spin. It removes the piece
 * when it falls below destroyFallTrigger, lives longer than lifetime, or is drawn in by repeated
 * Suck calls. OnSucked is raised before removal so listeners can drop their reference. When
 * sucked, the piece shrinks toward the target over 0.2 seconds before it is destroyed, and a
 * random suck clip plays with varied pitch and volume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Confetti : MonoBehaviour
{
    [SerializeField] private List<AudioClip> sfxSuckClips;
    public event Action<Confetti> OnSucked;

    [SerializeField]
    private float destroyFallTrigger = -10f;

    private float lifetime = 200f;

    [SerializeField]
    private List<Material> materials;

    private bool isAlive = false;

    public Vector3 baseVelocity;

    private float spawnTime;

    private float stickyness;

    private void Start()
    {
        GetComponent<Renderer>().sharedMaterial = materials[UnityEngine.Random.Range(0, materials.Count)];

        var body = GetComponent<Rigidbody>();
        // The spawner sets baseVelocity. On top of it come a random 3–6 upward, ±3 sideways and
        // ±0.6 depth component.
        body.velocity = baseVelocity + UnityEngine.Random.Range(3.0f, 6.0f) * Vector3.up + Vector3.right * UnityEngine.Random.Range(-3.0f, 3.0f) + Vector3.forward * UnityEngine.Random.Range(-0.6f, 0.6f);
        body.angularVelocity = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f)) * UnityEngine.Random.Range(50f, 500f);

        isAlive = true;
        stickyness = 1f;

        spawnTime = Time.time;
    }

    void Update()
    {
        if (transform.position.y < destroyFallTrigger || Time.time > spawnTime + lifetime)
        {
            OnSucked?.Invoke(this);
            isAlive = false;
            Destroy(gameObject);
        }
    }

    public void Suck(Vector3 target)
    {
        float speed = 15.0f;
        // stickyness starts at 1 and drops by 15 per second of Suck calls. About 1/15 s (≈0.067 s)
        // of calls every frame is enough to pull the piece away.
        stickyness -= Time.deltaTime * speed;

        // isAlive keeps the event, tween and sound from repeating on Suck calls made during the
        // 0.2 s shrink.
        if(stickyness<0 && isAlive)
        {
            OnSucked?.Invoke(this);

            isAlive = false;

            var startPos = transform.position;
            var startScale = transform.localScale;
            StartCoroutine(pTween.Then(pTween.To(0.2f,(t)=>
            {
                transform.position = Vector3.Lerp(startPos,target,t);
                transform.localScale = Vector3.Lerp(startScale,Vector3.zero,t);
            } ), () => { 
            Destroy(gameObject); }));

            KeyboardSports.AudioManager.Instance.shortEffects.Play(sfxSuckClips, s =>
            {
                s.pitch = UnityEngine.Random.Range(0.9f, 1.15f);
                s.volume = UnityEngine.Random.Range(0.07f, 0.15f);

            });
        }
    }
}

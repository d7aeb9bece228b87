/*
 * Turns particle hits into paint splashes. Start fills a pool with one inactive splash from a
 * random prefab per particle the bursts can emit at most. Each particle collision takes a splash
 * from the pool, places it at the hit point offset along z, parents it to the struck object and
 * shows it. Explode plays the system only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
public class PaintExplosion : MonoBehaviour
{

    public ParticleSystem part;
    public List<ParticleCollisionEvent> collisionEvents;
    public Transform[] paintPrefabs;
    public List<Transform> paintSplashes;
    public float zOffset = -0.5f;
    private bool exploded = false;

    void Start()
    {
        this.part = GetComponent<ParticleSystem>();
        this.collisionEvents = new List<ParticleCollisionEvent>();
        this.paintSplashes = new List<Transform>();

        ParticleSystem.Burst[] bursts;
        var emissionModule = part.emission;
        bursts = new ParticleSystem.Burst[emissionModule.burstCount];

        part.emission.GetBursts(bursts);
        foreach(var burst in bursts) {
            // The pool is sized by burst maxCount; two bursts of up to 10 particles make 20
            // splashes.
            for(int i = 0; i < burst.maxCount; i++) {
                var paint = Instantiate<Transform>(paintPrefabs[UnityEngine.Random.Range(0, paintPrefabs.Length)]);
                paint.gameObject.SetActive(false);
                paintSplashes.Add(paint);
            }
        }
    }

    public void Explode() {
        if(exploded) return;
        part.Play();
        exploded = true;
    }

    void OnParticleCollision(GameObject other) {
        int numCollisionEvents = part.GetCollisionEvents(other, collisionEvents);
        if(numCollisionEvents == 0) return;

        // Once the pool is empty, further collisions leave no paint.
        if(paintSplashes.Count == 0) return;
        var splash = paintSplashes[paintSplashes.Count-1];
        paintSplashes.RemoveAt(paintSplashes.Count-1);

        // Only the first collision event of each call is used.
        splash.position = collisionEvents[0].intersection + Vector3.forward * zOffset;
        splash.parent = other.transform;
        splash.gameObject.SetActive(true);
    }
}
}

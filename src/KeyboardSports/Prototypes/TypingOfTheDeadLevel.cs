/*
 * Level where each key press casts a ray from the camera through the on-screen position of that
 * key's visual model and damages any baddie it hits. Initialize sets up the visualizer and
 * subscribes to key down and key up events. lastKey ignores repeated down events for a held key
 * until its up event arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
public class TypingOfTheDeadLevel : Level
{
    [SerializeField] KeyboardVisualizer _keyboardVisualizer = null;
    [SerializeField] private Camera camera;
    [SerializeField] private Transform player;
    [SerializeField] private ParticleSystem hitVfx = null;

    const int allLayerMask = ~0;

    [SerializeField] float hitRange = 100f;
    Keyboard.Key lastKey = null;

    public override void Initialize(Keyboard keyboard)
    {
        _keyboardVisualizer.Initialize(keyboard, true);
        _keyboardVisualizer.keyboard.OnKeyDown += OnKeyDown;
        _keyboardVisualizer.keyboard.OnKeyUp += OnKeyUp;
    }

    void OnKeyDown(Keyboard.Key key) {
        if(lastKey == key)
            return;
        lastKey = key;

        var visKey = _keyboardVisualizer.VisualKeyLookup[key];
        var screenPos = camera.WorldToScreenPoint(visKey.transform.position);
        // Projecting the key to the screen and back gives a camera ray passing through the key, so
        // each key aims at what is drawn behind it.
        var ray = camera.ScreenPointToRay(screenPos);

        // Every layer is tested but trigger colliders are skipped, so trigger volumes do not block
        // shots.
        if(Physics.Raycast(ray, out var hit, hitRange, allLayerMask, queryTriggerInteraction: QueryTriggerInteraction.Ignore)) {
            Debug.DrawLine(ray.origin, hit.point, Color.green, 5f);
            // The red line shows the part of the range left beyond the hit point; it is clamped so
            // it never has a negative length.
            Debug.DrawLine(hit.point, hit.point + ray.direction *Mathf.Clamp(hitRange-hit.distance, 0f,hitRange), Color.red, 5f);

            Baddie baddie = null;
            // A collider on a child object resolves to the Baddie on its rigidbody's object.
            if(hit.collider.attachedRigidbody != null)
                baddie = hit.collider.attachedRigidbody.gameObject.GetComponent<Baddie>();
            else
                baddie = hit.collider.gameObject.GetComponent<Baddie>();

            Debug.Log(hit.collider.gameObject.name + " was hit!");
            if(baddie != null) {
                Debug.Log(baddie.gameObject.name + " was hit!");
                baddie.TakeHit(player.position);
                // The effect spawns at the impact point, only when a baddie was hit.
                var vfx = Instantiate(hitVfx, hit.point, Quaternion.identity);
            }

        } else {
            Debug.DrawLine(ray.origin, ray.origin + ray.direction * hitRange, Color.green, 5f);
        }
    }

    void OnKeyUp(Keyboard.Key key) {
        if(lastKey == key)
            lastKey = null;
    }

    IEnumerator GameSequence()
    {
        yield return null;
        CameraFader.Instance.SetBlack(black: false, instant: true);

        var key = null as Keyboard.Key;
        _keyboardVisualizer.keyboard.OnKeyDown += (k) => key = k;
}


    void OnDrawGizmos()
    {
    }
}
}

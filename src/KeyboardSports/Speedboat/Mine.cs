/*
 * Spins a mine model at a random rate about a random axis and, on its first trigger, plays an
 * explosion. The sound starts and the model hides for 0.1 s, shows again until the audio clock
 * passes 0.128 s, then hides for good, after which the caller's callback runs and the particles
 * play. The isTriggered flag makes later TriggerExplosion calls return at once, so the coroutine
 * and callback run at most once per mine.
 */
using System.Collections;
using UnityEngine;

namespace KeyboardSports.Speedboat
{
    public class Mine : MonoBehaviour
    {
        [SerializeField]
        AudioSource mineExplosionAudioSource;

        [SerializeField]
        ParticleSystem particleSystem;

        [SerializeField]
        Renderer mineModelRenderer;

        [SerializeField]
        Transform mineModelTransform;

        Vector3 rotationAxis;
        float rotationSpeed;

        bool isTriggered;

        // Start is called before the first frame update
        void Start()
        {
            rotationAxis = Random.onUnitSphere;
            rotationSpeed = Random.Range(10f, 20f);
        }

        public void TriggerExplosion(System.Action deathCallback)
        {
            if (isTriggered)
                return;

            StartCoroutine(Explode(deathCallback));
            isTriggered = true;
        }

        IEnumerator Explode(System.Action deathCallback)
        {
            mineExplosionAudioSource.Play();

            mineModelRenderer.enabled = false;

            yield return new WaitForSeconds(0.1f);

            mineModelRenderer.enabled = true;

            // Waits on the audio source's own playback time, so the model reappears in step with
            // the sound rather than with frame time.
            while (mineExplosionAudioSource.time < .128f)
            {
                yield return null;
            }

            mineModelRenderer.enabled = false;

            deathCallback();

            particleSystem.Play();
        }

        // Update is called once per frame
        void Update()
        {
            mineModelTransform.Rotate(rotationAxis, rotationSpeed * Time.deltaTime);
        }
    }
}

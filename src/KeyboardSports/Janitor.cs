/*
 * Drives a background janitor's animation: it turns on the "Sweep" bool once, then fires the
 * "Dance" trigger forever at random intervals taken from danceDelay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace KeyboardSports
{
    public class Janitor : MonoBehaviour
    {
        [SerializeField]
        Animator anim;
        [SerializeField]
        floatRange danceDelay;
        // Start is called before the first frame update
        void Start()
        {
            StartCoroutine(Behavior());
        }

        IEnumerator Behavior()
        {
            Sweep();
            while (true)
            {
                // Random.Range with floats can return either bound, so a range of 3 to 6 gives
                // waits anywhere from 3 to 6 seconds, inclusive.
                var delay = UnityEngine.Random.Range(danceDelay.min, danceDelay.max);
                yield return new WaitForSeconds(delay);
                Dance();
            }
        }

        void Sweep()
        {
            anim.SetBool("Sweep", true);
        }

        void Dance()
        {
            anim.SetTrigger("Dance");
        }
    }
}

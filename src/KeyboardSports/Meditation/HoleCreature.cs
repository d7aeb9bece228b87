/*
 * Animates a hole that grows open, lets a creature rise through it, shows it, lowers it, shrinks
 * closed, and then destroys its GameObject. Each phase is a coroutine that starts the next when
 * the shared Timer finishes. Stop sets a flag that the opening, rising and showing phases check
 * each frame so they can skip ahead to the closing path. StencilVal writes the same stencil value
 * into the mask and creature materials. Start calls Play automatically.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Meditation
{
    public class HoleCreature : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] GameObject mask;
        [SerializeField] Renderer maskRenderer;

        [SerializeField] GameObject creature;
        [SerializeField] Renderer creatureRenderer;

        [SerializeField] Transform creatureDownPos;
        [SerializeField] Transform creatureUpPos;

        [Header("Timings")]
        [SerializeField] float openHoleDuration;
        [SerializeField] float moveCreatureUpDuration;
        [SerializeField] float showCreatureDuration;
        [SerializeField] float moveCreatureDownDuration;
        [SerializeField] float closeHoleDuration;

        /// <summary>
        /// Checked after each frame's yield in the first three phases. The lowering and closing
        /// phases ignore it because they already lead to destruction.
        /// </summary>
        bool shouldStop;
        /// <summary>
        /// A single Timer added in Awake and restarted by each phase in turn.
        /// </summary>
        Timer timer;

        #region STENCILVALUES

        const string STENCIL_VAL_NAME = "_StencilVal";

        int stencilVal = 1;

        /// <summary>
        /// The setter writes the value to both renderers' materials, so the mask and the creature
        /// share one stencil reference.
        /// </summary>
        public int StencilVal
        {
            get
            {
                return stencilVal;
            }
            set
            {
                stencilVal = value;
                maskRenderer.material.SetInt(STENCIL_VAL_NAME, stencilVal);
                creatureRenderer.material.SetInt(STENCIL_VAL_NAME, stencilVal);
            }
        }

        #endregion

        void Awake()
        {
            // The hole starts at zero scale, with the mask and creature hidden until the rise
            // begins.
            transform.localScale = Vector3.zero;
            mask.SetActive(false);
            creature.SetActive(false);

            timer = gameObject.AddComponent<Timer>();

            // Reading Renderer.material creates a per-renderer material copy, so stencil changes
            // affect only this creature.
            maskRenderer.material = maskRenderer.material;
            creatureRenderer.material = creatureRenderer.material;
        }

        void Start()
        {
            Play();
        }

        #region ROUTINES

        IEnumerator OpenHoleRoutine()
        {
            timer.StartTimer(openHoleDuration);
            while (!timer.IsDone)
            {
                // The hole scales uniformly by the timer's status.
                float status = timer.TimeStatus;
                transform.localScale = new Vector3(status, status, status);
                yield return new WaitForEndOfFrame();

                // The check runs after the yield, so Stop takes effect at most one frame late, and
                // closing starts from the hole's current partial scale.
                if (shouldStop)
                {
                    //Run closehole
                    Debug.Log(this.name + " stopping in OpenHoleRoutine");
                    StartCoroutine(CloseHoleRoutine());
                    yield break;
                }
            }

            StartCoroutine(MoveCreatureUpRoutine());
        }

        IEnumerator MoveCreatureUpRoutine()
        {
            mask.SetActive(true);
            creature.SetActive(true);

            timer.StartTimer(moveCreatureUpDuration);
            while (!timer.IsDone)
            {
                //lerp creature position
                creature.transform.position = Vector3.Lerp(creatureDownPos.position, creatureUpPos.position, timer.TimeStatus);
                yield return new WaitForEndOfFrame();

                if (shouldStop)
                {
                    //Run move creature down routine
                    Debug.Log(this.name + " stopping in MoveCreatureUpRoutine");
                    // The creature descends from wherever the interrupted rise left it.
                    StartCoroutine(MoveCreatureDownRoutine());
                    yield break;
                }
            }

            StartCoroutine(ShowCreatureRoutine());

        }

        IEnumerator ShowCreatureRoutine()
        {
            timer.StartTimer(showCreatureDuration);
            while (!timer.IsDone)
            {
                yield return new WaitForEndOfFrame();

                if (shouldStop)
                {
                    StartCoroutine(MoveCreatureDownRoutine());
                    yield break;
                }
            }

            StartCoroutine(MoveCreatureDownRoutine());
        }

        IEnumerator MoveCreatureDownRoutine()
        {
            // Lerping from the current position handles both a full rise and one cut short by
            // Stop.
            Vector3 startPos = creature.transform.position;
            timer.StartTimer(moveCreatureDownDuration);

            while (!timer.IsDone)
            {
                creature.transform.position = Vector3.Lerp(startPos, creatureDownPos.position, timer.TimeStatus);
                yield return new WaitForEndOfFrame();
            }

            StartCoroutine(CloseHoleRoutine());
        }

        IEnumerator CloseHoleRoutine()
        {
            mask.SetActive(false);
            creature.SetActive(false);

            // Uses its own clock instead of the shared timer, with status clamped to the range 0
            // to 1.
            var animationStatus = 0f;
            var openHoleStartTime = Time.time;
            // Shrinks from the current scale, so a hole stopped while half open closes from 0.5.
            var startScale = transform.localScale;

            while (animationStatus < 1)
            {
                animationStatus = Mathf.Clamp01((Time.time - openHoleStartTime) / closeHoleDuration);

                transform.localScale = Vector3.Lerp(startScale, Vector3.zero, animationStatus);


                yield return new WaitForEndOfFrame();
            }

            // Ends the whole sequence by destroying the GameObject.
            Destroy(gameObject);
        }

        #endregion


        #region API

        public void Play()
        {
            StartCoroutine(OpenHoleRoutine());
        }

        /// <summary>
        /// Only sets the flag. During lowering or closing it changes nothing, since those phases
        /// already finish with destruction.
        /// </summary>
        public void Stop()
        {
            shouldStop = true;
        }

        #endregion
    }

}

/*
 * Drives one hopscotch stone tied to a keyboard graph node. Initialize places, rotates and sizes
 * the stone and starts it hidden. Reveal then either raises it once or, after SetupMove, runs an
 * endless cycle of waiting, rising, waiting and lowering. Every state change goes through the
 * State setter, which switches the body and highlight objects and lights the node's key LED only
 * while Visible. Animate moves the Body child by vOffset with a small sideways shake and plays
 * rumble and landing sounds. Physics callbacks report a touching Player to OnPlayerEnter
 * subscribers, and a Player hitting a stone mid-motion knocks it loose under gravity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Hopscotch {
    public class HopscotchBlock : MonoBehaviour
    {
        public KeyboardGraph.Node Node { get; private set; }
        /// <summary>
        /// Height the Body travels in each Animate call. It is static, so every block shares it.
        /// </summary>
        public static float vOffset = 1.6f;
        /// <summary>
        /// Amplitude of the shake added on x and z during Animate.
        /// </summary>
        public static float hOffset = 0.015f;

        [SerializeField] public GameObject Body;
        [SerializeField] GameObject Highlight;
        [SerializeField] MeshRenderer MovingHighlight;
        [SerializeField] Material MovingMaterial;

        [SerializeField] List<AudioClip> sfxRumble;
        [SerializeField] List<AudioClip> sfxRockAppear;

        /// <summary>
        /// Writing this field directly skips the State setter, so Body, Highlight and the LED are
        /// left unchanged.
        /// </summary>
        public BlockState state = BlockState.Visible;

        public enum BlockState
        {
            Visible,
            Hidden,
            Down,
            MovingDown,
            MovingUp,
            Next
        }
        public delegate void EnterBlockHandler(HopscotchBlock block);
        public event EnterBlockHandler OnPlayerEnter;

        /// <summary>
        /// Next shows body and highlight, Hidden hides both, and every other state shows the body
        /// only. The LED is lit for Visible alone, so Next and the moving states turn it off. The
        /// setter reads _led and Node, so Initialize must have set both first.
        /// </summary>
        public BlockState State
        {
            get { return state; }
            set
            {
                state = value;
                if (state == BlockState.Next)
                {
                    Body.SetActive(true);
                    Highlight.SetActive(true);
                }
                else if (state == BlockState.Hidden)
                {
                    Body.SetActive(false);
                    Highlight.SetActive(false);
                }
                else if(state == BlockState.Down){
                    Body.SetActive(true);
                    Highlight.SetActive(false);
                } 
                else
                {
                    Body.SetActive(true);
                    Highlight.SetActive(false);
                }

                if(state == BlockState.Visible)
                {
                    _led.TurnOnKeyExternal(Node.key.key);
                }
                else
                {
                    _led.TurnOffKeyExternal(Node.key.key);
                }

            }
        }
        public Collider col;

        /// <summary>
        /// Shake frequency used in Animate. With 60, the sine completes 30 full cycles as t runs
        /// across one unit.
        /// </summary>
        static public float frequency = 60;
        /// <summary>
        /// Static, so the landing sound is throttled across all blocks together rather than per
        /// block.
        /// </summary>
        static float nextEndAnimSound = 0f;

        float hiddenTime;
        float visibleTime;
        float delay;
        bool moves;
        /// <summary>
        /// While true, Move holds at the end of its current wait instead of advancing.
        /// </summary>
        public bool PauseMove;

        Rigidbody rigid;

        private KeyboardLed _led;

        private void Start()
        {
            rigid = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// _led and Node are assigned before State = Hidden because the setter reads both.
        /// </summary>
        public void Initialize(KeyboardGraph.Node node, KeyboardLed led, EnterBlockHandler callback)
        {
            _led = led;
            
            Node = node;
            transform.position = node.position - Vector3.up * 0.05f;

            // Random quarter turn about y: 0, 90, 180 or 270 degrees, since the integer Range
            // excludes 4.
            Quaternion qtr = Quaternion.Euler(0f, UnityEngine.Random.Range(0, 4) * 90f, 0f);
            transform.localRotation = qtr;

            State = BlockState.Hidden;
            OnPlayerEnter += callback;
            col = GetComponent<Collider>();

            Vector3 localScale = Vector3.one;

            if(node.key.key.widthValue<1.0f)
            {
                Debug.Log(node.key.key.humanName + " " + node.key.key.widthValue);
            }

            // The scale is stretched to the key width, rotated by the same quarter turn and made
            // positive, so the width stays on world x. For example, width 2 with a 90 degree turn
            // gives (2,1,1), then (1,1,-2), then (1,1,2), and (0.9,0.9,1.9) after the 0.1 shrink.
            localScale.x *= node.key.key.widthValue;
            localScale = qtr * localScale;
            localScale.x = Mathf.Abs(localScale.x);
            localScale.y = Mathf.Abs(localScale.y);
            localScale.z = Mathf.Abs(localScale.z);

            transform.localScale = localScale - Vector3.one * 0.1f;
        }

        /// <summary>
        /// A block that had SetupMove applied starts its cycle and ignores instant. Other blocks
        /// rise once, over 0.6 s, or over 0.01 s when instant is true.
        /// </summary>
        public void Reveal(bool instant = false)
        {
            if(moves)
            {
                StartCoroutine(Move());
            }
            else
            {
                StartCoroutine(RevealCo(instant));
            }
        }

        /// <summary>
        /// Stopping coroutines first ends any Move cycle or running Animate. The body is then
        /// dropped one vOffset, because Animate moves relative to the body's current position.
        /// </summary>
        public void Hide()
        {
            StopAllCoroutines();
            Body.transform.position -= Vector3.up * vOffset;
            State = BlockState.Hidden;
        }

        /// <summary>
        /// Must run before Reveal, which reads moves to choose the cycle. It also swaps in the
        /// moving-highlight material.
        /// </summary>
        public void SetupMove(float hiddenTime, float visibleTime, float delay)
        {
            MovingHighlight.material = MovingMaterial;
            moves = true;
            this.hiddenTime = hiddenTime;
            this.visibleTime = visibleTime;
            this.delay = delay;
        }

        public void ToggleCollider()
        {
            col.isTrigger = !col.isTrigger;
        }

        /// <summary>
        /// Runs every physics step while a Player rigidbody overlaps the trigger, so subscribers
        /// can be called many times during one visit.
        /// </summary>
        void OnTriggerStay(Collider col)
        {
            if(OnPlayerEnter!=null 
                && col.attachedRigidbody!=null
                && col.attachedRigidbody.gameObject.CompareTag("Player"))
            {
                OnPlayerEnter(this);
            }
        }

        /// <summary>
        /// Only a stone in motion reacts. A rising stone has its coroutines stopped so Animate
        /// stops pushing the body, while a falling one keeps its Move cycle. The rigidbody is then
        /// made dynamic with the player's velocity and with gravity, so the stone tumbles away.
        /// </summary>
        void OnCollisionEnter (Collision col)
        {
            if(State == BlockState.MovingUp || State == BlockState.MovingDown)
            {
                if (col.collider.attachedRigidbody != null && col.collider.attachedRigidbody.gameObject.tag == "Player")
                {
                    if (State == BlockState.MovingUp)
                    {
                        StopAllCoroutines();
                    }

                    rigid.isKinematic = false;
                    rigid.velocity = col.collider.attachedRigidbody.velocity;
                    rigid.useGravity = true;
                    State = BlockState.MovingDown;

                    if(OnPlayerEnter!=null)
                    {
                        OnPlayerEnter(this);
                    }
                }
            }
        }

        /// <summary>
        /// Stays MovingUp for the whole rise so OnCollisionEnter can knock it loose, then settles
        /// as Visible, which lights the LED.
        /// </summary>
        IEnumerator RevealCo(bool instant = false)
        {
            State = BlockState.MovingUp;

            float time = 0.6f;
            if (instant)
                time = 0.01f;

            yield return StartCoroutine(Animate(true, time));
            State = BlockState.Visible;
        }

        /// <summary>
        /// Waits delay once, then loops forever: hidden for hiddenTime, a 0.3 s rise, visible for
        /// visibleTime, then a 0.25 s drop. The loop ends only through StopAllCoroutines in Hide or
        /// OnCollisionEnter.
        /// </summary>
        IEnumerator Move()
        {
            yield return new WaitForSeconds(delay);
            State = BlockState.Down;

            while (true)
            {
                // endTime is fixed before the wait starts. A pause that outlasts the remaining
                // time lets the step run as soon as PauseMove clears, and a shorter pause is
                // absorbed.
                float endTime = Time.time + hiddenTime;
                yield return new WaitUntil(() => !PauseMove && Time.time > endTime);

                State = BlockState.MovingUp;
                yield return StartCoroutine(Animate(true, 0.3f));
                State = BlockState.Visible;

                endTime = Time.time + visibleTime;
                yield return new WaitUntil(() => !PauseMove && Time.time > endTime);

                State = BlockState.MovingDown;
                yield return StartCoroutine(Animate(false, 0.25f));
                State = BlockState.Down;
            }
        }

        public IEnumerator Animate(bool up, float duration = 0.6f)
        {
            Vector3 startPos = Body.transform.position;
            Vector3 endPos = startPos + (up ? 1 : -1) * vOffset * Vector3.up;

            bool didPlayAudio = false;
            AudioSource srcRumble = null;

            yield return StartCoroutine(pTween.To(duration, (t) =>
            {
                if (!didPlayAudio)
                {
                    // The rumble starts once. When lowering, it starts at the first step; when
                    // rising, it starts once the body is within 2.5 of the end, which with vOffset
                    // at 1.6 is also the first step.
                    if (Vector3.Distance(Body.transform.position, (endPos)) < 2.5f|| !up)
                    {
                        didPlayAudio = true;
                        srcRumble = AudioManager.Instance.shortEffects.Play(sfxRumble, s =>
                        {
                            s.volume = UnityEngine.Random.Range(0.4f, 0.5f);
                            s.pitch = UnityEngine.Random.Range(0.6f, 1.1f);
                        });
                    }
                }

                // With t as the lerp fraction, f swings through ±1 and hOffset scales it to ±0.015
                // on x and z. At t = 1, sin(60π) is 0, so the body ends on endPos with no offset.
                float f = Mathf.Sin(frequency * Mathf.PI * t);
                Body.transform.position = Vector3.Lerp(startPos, endPos, t) + hOffset * new Vector3(f, 0, f);
            }));

            // A rumble that is still playing fades to silence over 0.1 s.
            if(srcRumble!=null && srcRumble.isPlaying)
            {
                StartCoroutine(pTween.To(0.1f, srcRumble.volume, 0f, (t) => srcRumble.volume = t));
            }

            // The landing click plays only after a rise, and at most once every 0.2 s across all
            // blocks.
            if (state == BlockState.MovingUp || state == BlockState.Visible)
            {
                if (Time.time > nextEndAnimSound)
                {
                    nextEndAnimSound = Time.time + 0.2f;
                    AudioManager.Instance.shortEffects.Play(sfxRockAppear, s =>
                    {
                        s.volume = UnityEngine.Random.Range(0.02f, 0.05f);
                        s.pitch = UnityEngine.Random.Range(0.8f, 1.1f);
                    }, true);
                }
            }
        }
    }
}

/*
 * Shows text in a bubble one character at a time. Say resets the bubble and starts TypeWrite,
 * which appends characters to the TextMeshPro with a delay and sound for each kind of character
 * and turns angle brackets into a colour span. TypeWrite then waits out the display time and flags
 * its progress on the returned SpeakingInfo. Each frame, Update grows or shrinks the container
 * toward containerScaleTarget, speeds typing on any key press and, for auto-close calls, runs
 * StopAndClear once the display time ends. StopAndClear halts typing, empties the text and sets
 * the target to zero so the bubble shrinks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

namespace KeyboardSports
{
    public class SpeechBubble : MonoBehaviour
    {
        /// <summary>
        /// Hiding counts as done only once typing is done and Update has shrunk the container to
        /// zero.
        /// </summary>
        public bool IsDoneTyping { get { return doneTyping; } }
        public bool IsDoneHiding { get { return doneHiding; } }

        [SerializeField]
        TextMeshPro textMesh;

        [SerializeField]
        Color normalColor = Color.white;
        [SerializeField]
        float normalDelay = 0.1f;
        [SerializeField]
        List<AudioClip> normalClip;
        [SerializeField]
        float normalVolume = 0.5f;

        [SerializeField]
        Color specialColor = Color.black;
        [SerializeField]
        float specialDelay = 0.1f;
        [SerializeField]
        List<AudioClip> specialClip;
        [SerializeField]
        float specialVolume = 0.5f;

        [SerializeField]
        float spaceDelay = 0.1f;
        [SerializeField]
        List<AudioClip> spaceClip;
        [SerializeField]
        float spaceVolume = 0.5f;

        [SerializeField]
        float linebreakDelay = 0.4f;
        [SerializeField]
        List<AudioClip> linebreakClip;
        [SerializeField]
        float linebreakVolume = 0.5f;

        [SerializeField]
        List<AudioClip> endClip;

        /// <summary>
        /// Per-character wait in TypeFast mode, which plays no typing sound.
        /// </summary>
        [SerializeField]
        float fastTypingDelay = 0.01f;

        /// <summary>
        /// Added to fastForwardSpeed in CurrentSpeedMultiplier, which divides every typing delay.
        /// </summary>
        public float speedMultiplier = 1.8f;
        /// <summary>
        /// 1 while typing normally. Update raises it to 20 on any key press, and TypeWrite resets
        /// it to 1.
        /// </summary>
        float fastForwardSpeed = 1f;

        [SerializeField]
        Transform container;

        /// <summary>
        /// Current and wanted container scale factor, from 0 (hidden) to 1 (containerBaseScale).
        /// </summary>
        float containerScale;
        float containerScaleTarget;

        List<TextMeshPro> characters;
        Color currentColor;
        float currentDelay;
        List<AudioClip> currentClip;
        float currentVolume;
        /// <summary>
        /// Keeps the special settings for characters inside a &lt;...&gt; span.
        /// </summary>
        bool isSpecial;

        bool doneHiding;
        bool doneTyping;

        /// <summary>
        /// Time at which an auto-closing bubble is cleared, set when typing finishes.
        /// </summary>
        float nextClearTime;

        bool cancelTyping;

        bool shouldCloseWhenDone;

        Vector3 containerBaseScale;

        /// <summary>
        /// A sum, not a product: 1 + 1.8 = 2.8 normally and 20 + 1.8 = 21.8 after a key press, so a
        /// 0.1 s delay becomes about 0.036 s or 0.0046 s.
        /// </summary>
        public float CurrentSpeedMultiplier { get { return fastForwardSpeed + speedMultiplier; } }

        public bool TypeFast;
        [SerializeField]
        QwertyAnimator qwerty;

        /// <summary>
        /// The designed container scale is stored before it is zeroed, so the bubble starts hidden
        /// and Update later scales it back up from that base.
        /// </summary>
        private void Awake()
        {
            doneTyping = true;
            cancelTyping = false;
            containerBaseScale = container.localScale;
            container.localScale = Vector3.zero;
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// shouldCloseWhenDone is stored before StopAndClear, which stops any earlier TypeWrite.
        /// The idle animation that StopAndClear requests is then replaced by the talking one. The
        /// returned SpeakingInfo starts false and TypeWrite fills it in.
        /// </summary>
        public SpeakingInfo Say(string text, bool autoClose = false, float time = 2.5f, bool mute = false)
        {
            SpeakingInfo speakingInfo = new SpeakingInfo();

            shouldCloseWhenDone = autoClose;
            StopAndClear();

            if (qwerty != null)
            {
                qwerty.SetTalkingState(0.2f);
            }
            StartCoroutine(TypeWrite(text, time, speakingInfo, mute));

            return speakingInfo;
        }

        IEnumerator TypeWrite(string text, float time, SpeakingInfo speakingInfo, bool mute = false)
        {
            speakingInfo.TextIsCompleted = false;
            speakingInfo.TextIsShown = false;

            // Reset so a key press during an earlier message does not speed up this one.
            fastForwardSpeed = 1;

            float startTypingTime = Time.time;
            cancelTyping = false;
            doneTyping = false;
            doneHiding = false;

            containerScaleTarget = 1f;

            // The container needs 0.2 s to open fully, so after this 0.25 s pause typing starts on
            // a fully open bubble.
            if(time > 0)
                yield return new WaitForSeconds(0.25f);

            Vector3 offset = new Vector3(0, 0, 0);


            int count = 0;

            SetNormal();

            // Each line is typed and then followed by '\n', so the text also ends in a newline.
            string[] lines = text.Split('\n');
            for (int line = 0; line < lines.Length; line++)
            {
                for (int i = 0; i < lines[line].Length; i++)
                {
                    var c = lines[line][i];
                    // '<' opens and '>' closes a colour tag in specialColor, and the brackets
                    // themselves are neither shown nor timed. For example, "Hit <Enter>" shows
                    // Enter in specialColor.
                    if (lines[line][i] == '<')
                    {
                        SetSpecial();
                        textMesh.text += "<#" + ColorUtility.ToHtmlStringRGB(specialColor) + ">";
                        continue;
                    }
                    else if (lines[line][i] == '>')
                    {
                        SetNormal();
                        textMesh.text += "</color>";
                        continue;
                    }

                    // Spaces use their own timing and sound. Other characters fall back to normal
                    // settings unless a special span is open.
                    if (c == ' ')
                        SetSpace();
                    else if (!isSpecial)
                        SetNormal();

                    textMesh.text += c;
                    count++;

                    // A zero or negative time types with no per-character wait. When muted, the
                    // non-fast branch skips both the sound and the wait, so the line appears at
                    // once.
                    if (time > 0)
                    {
                        if (TypeFast)
                        {
                            yield return new WaitForSeconds(fastTypingDelay / CurrentSpeedMultiplier);
                        }
                        else
                        {
                            if (!mute)
                            {
                                AudioManager.Instance.shortEffects.Play(currentClip, s =>
                                {
                                    s.volume = currentVolume;
                                    s.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
                                });
                                yield return new WaitForSeconds(currentDelay / CurrentSpeedMultiplier);
                            }
                        }
                    }

                    // A cancel ends typing early with doneTyping set but TextIsShown left false.
                    if(cancelTyping)
                    {
                        doneTyping = true;
                        yield break;
                    }
                }

                textMesh.text += '\n';

                // Between lines the linebreak clip plays, and after the last line the end clip
                // plays, both at linebreak volume.
                if(!mute)
                {
                    SetLinebreak();

                    if (line < lines.Length - 1)
                    {
                        AudioManager.Instance.shortEffects.Play(currentClip, s =>
                        {
                            s.volume = currentVolume;
                            s.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
                        });
                    }
                    else
                    {
                        AudioManager.Instance.shortEffects.Play(endClip, s =>
                        {
                            s.volume = currentVolume;
                            s.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
                        });
                    }
                }

                // Runs even when muted or when time is zero, using whatever delay settings are
                // current.
                yield return new WaitForSeconds(currentDelay / CurrentSpeedMultiplier);
            }

            speakingInfo.TextIsShown = true;

            doneTyping = true;
            // Example with time 2.5 and typing done at T: an auto-closing bubble clears after
            // T+2.5. TextIsCompleted is set at T+1.9, or earlier on a key press, but never before
            // the 0.6 s minimum.
            nextClearTime = Time.time + time;

            float minShowTime = time > 0 ? 0.6f : 0f;

            yield return new WaitForSeconds(minShowTime);

            while (Time.time < nextClearTime - minShowTime)
            {
                if (Input.anyKeyDown)
                    break;

                yield return null;
            }

            speakingInfo.TextIsCompleted = true;
        }

        /// <summary>
        /// SetNormal, SetSpecial, SetLinebreak and SetSpace each choose the delay, clip and volume
        /// for the next character. Only SetSpecial sets isSpecial.
        /// </summary>
        private void SetNormal()
        {
            currentDelay = normalDelay;
            currentClip = normalClip;
            currentVolume = normalVolume;
            isSpecial = false;
        }

        private void SetSpecial()
        {
            currentDelay = specialDelay;
            currentClip = specialClip;
            currentVolume = specialVolume;
            isSpecial = true;
        }

        private void SetLinebreak()
        {
            currentDelay = linebreakDelay;
            currentClip = linebreakClip;
            currentVolume = linebreakVolume;
            isSpecial = false;
        }

        private void SetSpace()
        {
            currentDelay = spaceDelay;
            currentClip = spaceClip;
            currentVolume = spaceVolume;
            isSpecial = false;
        }

        /// <summary>
        /// Fast-forward affects only the message being typed, since TypeWrite resets it.
        /// </summary>
        void Update()
        {
            if(shouldCloseWhenDone && doneTyping && Time.time > nextClearTime)
            {
                StopAndClear();
            }

            if (Input.anyKeyDown)
                fastForwardSpeed = 20;

            // Scale moves 5 units per second, so opening or closing takes 0.2 s.
            containerScale = Mathf.MoveTowards(containerScale, containerScaleTarget, Time.deltaTime * 5f);
            container.localScale = containerBaseScale * containerScale;

            // doneHiding stays true until the next TypeWrite resets it.
            if(doneTyping && Mathf.Approximately(containerScale, 0f) )
            {
                doneHiding = true;
            }
        }

        /// <summary>
        /// Stops any TypeWrite and its waits, then leaves the shrinking to Update.
        /// </summary>
        public void StopAndClear()
        {
            StopAllCoroutines();
            textMesh.text = string.Empty;

            containerScaleTarget = 0;

            if(qwerty != null)
            {
                qwerty.SetIdleState(0.2f);
            }
        }

        /// <summary>
        /// TypeWrite fills this in for the caller to poll: TextIsShown once all characters are out,
        /// TextIsCompleted once the display wait ends.
        /// </summary>
        public class SpeakingInfo
        {
            public bool TextIsShown;
            public bool TextIsCompleted;
        }
    }
}

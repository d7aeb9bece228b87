/*
 * Drives two groups of camera effect scripts, meditation and nightmare, by writing their fields
 * through reflection. Each FieldAnimator names a MonoBehaviour and a list of fields with start and
 * end values. Awake resolves each field name to a FieldInfo, writes the start value into it, and
 * sets the script's enabled state. The two public setters start one coroutine per animator, which
 * moves float fields between start and end over a duration and switches boolean fields and the
 * script's enabled flag at the proper end of the move.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Reflection;

namespace KeyboardSports.Meditation
{
    public class CameraEffectController : MonoBehaviour
    {
        [Serializable]
        class FieldAnimator
        {
            /// <summary>
            /// When false, fading the effect out leaves the script enabled.
            /// </summary>
            public bool canBeDisabled = true;

            public MonoBehaviour script;
            public bool enabledOnAwake;

            public Fields[] fields;
        }

        [Serializable]
        class Fields
        {
            /// <summary>
            /// Must match a public field of the script's runtime type, because GetField is called
            /// without binding flags.
            /// </summary>
            public string name = string.Empty;

            /// <summary>
            /// Resolved from name in InitFilters.
            /// </summary>
            public FieldInfo field;
            public FieldType type;

            public float startFloatVal;
            public float endFloatVal;

            public bool startBoolVal;
            public bool endBoolVal;

            /// <summary>
            /// The endpoints of the current animation run, chosen by its direction.
            /// </summary>
            [HideInInspector] public float animStart;
            [HideInInspector] public float animTarget;
        }

        enum FieldType
        {
            Float, Boolean
        }

        [SerializeField] FieldAnimator[] meditationFilters;
        [SerializeField] FieldAnimator[] nightmareFilters;

        void Awake()
        {
            InitFilters(meditationFilters);
            InitFilters(nightmareFilters);
        }

        /// <summary>
        /// For each animator, writes every field's start value, then applies enabledOnAwake.
        /// </summary>
        void InitFilters(FieldAnimator[] filters)
        {
            for (var i = 0; i < filters.Length; i++)
            {
                for (var j = 0; j < filters[i].fields.Length; j++)
                {
                    filters[i].fields[j].field = filters[i].script.GetType().GetField(filters[i].fields[j].name);

                    if (filters[i].fields[j].type == FieldType.Float)
                    {
                        filters[i].fields[j].field.SetValue(filters[i].script, filters[i].fields[j].startFloatVal);
                    }
                    else if (filters[i].fields[j].type == FieldType.Boolean)
                    {
                        filters[i].fields[j].field.SetValue(filters[i].script, filters[i].fields[j].startBoolVal);
                    }
                }

                filters[i].script.enabled = filters[i].enabledOnAwake;
            }
        }

        /// <summary>
        /// When enabling, the script is switched on first, booleans jump to their end values, and
        /// floats move from start to end. When disabling, floats move from end back to start,
        /// booleans revert only after the move, and the script is then switched off if
        /// canBeDisabled is set.
        /// </summary>
        IEnumerator AnimateFieldVals(FieldAnimator comp, float duration, bool isEnabling)
        {
            var startTime = Time.time;
            var animationStatus = 0f;

            if (isEnabling)
            {
                comp.script.enabled = true;
            }

            for (var i = 0; i < comp.fields.Length; i++)
            {
                if (comp.fields[i].type == FieldType.Float)
                {
                    // Disabling swaps the endpoints so the float runs back to its start value.
                    comp.fields[i].animStart = isEnabling
                        ? comp.fields[i].startFloatVal
                        : comp.fields[i].endFloatVal;

                    comp.fields[i].animTarget = isEnabling
                        ? comp.fields[i].endFloatVal
                        : comp.fields[i].startFloatVal;

                    comp.fields[i].field.SetValue(comp.script, comp.fields[i].animStart);
                }
                else if (comp.fields[i].type == FieldType.Boolean)
                {
                    // Booleans are not interpolated. They flip at once when enabling and only at
                    // the finish when disabling.
                    if (isEnabling)
                    {
                        comp.fields[i].field.SetValue(comp.script, comp.fields[i].endBoolVal);
                    }
                }
            }

            while (animationStatus < 1)
            {
                // Status can overshoot 1 on the last frame, so floats may land slightly past their
                // target; a duration of 0 jumps straight to the target.
                animationStatus = duration > 0 ? (Time.time - startTime) / duration : 1f;

                for (var i = 0; i < comp.fields.Length; i++)
                {
                    if (comp.fields[i].type == FieldType.Float)
                    {
                        // Linear interpolation. For example, start 0, target 2 and status 0.25
                        // give 0.5.
                        comp.fields[i].field.SetValue(
                            comp.script,
                            comp.fields[i].animStart * (1 - animationStatus) + comp.fields[i].animTarget * animationStatus
                        );
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            for (var i = 0; i < comp.fields.Length; i++)
            {
                if (comp.fields[i].type == FieldType.Boolean)
                {
                    if (!isEnabling)
                    {
                        comp.fields[i].field.SetValue(comp.script, comp.fields[i].startBoolVal);
                    }
                }
            }

            // Animators with canBeDisabled set to false keep running with their start values in
            // place.
            if (comp.canBeDisabled && !isEnabling)
            {
                comp.script.enabled = false;
            }
        }


        /// <summary>
        /// SampleCallFromTrigger, SetMeditationFiltersEnabled(true, 2f)
        /// </summary>
        public void SetMeditationFiltersEnabled(bool status, float duration)
        {
            // Starts one coroutine per meditation animator, all running at the same time.
            for (var i = 0; i < meditationFilters.Length; i++)
            {
                StartCoroutine(AnimateFieldVals(meditationFilters[i], duration, status));
            }
        }

        /// <summary>
        /// Same as the meditation setter, applied to the nightmare animators.
        /// </summary>
        public void SetNightmareFiltersEnabled(bool status, float duration)
        {
            for (var i = 0; i < nightmareFilters.Length; i++)
            {
                StartCoroutine(AnimateFieldVals(nightmareFilters[i], duration, status));
            }
        }
    }
}

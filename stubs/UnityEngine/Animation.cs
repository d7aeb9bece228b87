// Stand-in for the engine's animation: Animator keeps its parameters and the state last played,
// Animation keeps its clips and what is playing; no pose is computed.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class Motion : Object { }
    public class TrackedReference { }

    public class AnimationClip : Motion
    {
        public WrapMode wrapMode { get; set; }
        public float length { get; internal set; }
        public float averageDuration => length;
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class AnimationState : TrackedReference
    {
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        float playStart = float.NegativeInfinity;
        string playing;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var state)) states[name] = state = new AnimationState();
                return state;
            }
        }

        public AnimationClip GetClip(string name) => clips.TryGetValue(name, out var c) ? c : clip != null && clip.name == name ? clip : null;

        public bool isPlaying => playing != null && (wrapMode == WrapMode.Loop || Time.time - playStart < (GetClip(playing)?.length ?? 0));

        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);

        public bool Play(string animation, PlayMode mode)
        {
            if (GetClip(animation) == null) return false;
            playing = animation;
            playStart = Time.time;
            return true;
        }

        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void Blend(string animation, float targetWeight) { }
        public void Blend(string animation, float targetWeight, float fadeLength) { }
        public void Sample() { }
        public void Stop() => playing = null;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; internal set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public void Play(string stateName) => state = stateName;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
    }
}

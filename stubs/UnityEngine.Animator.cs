// Stand-in for the Unity engine (UnityEngine): the Animator, its states with exit-time transitions, and their clips.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip c;

        public AnimationClip clip => c;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float stateTime;
        internal float stateLength;

        public bool IsName(string name) => stateName != null && Animator.NameIs(stateName, name);
        public float normalizedTime => stateLength > 0 ? stateTime / stateLength : 0;
        public float length => stateLength;
    }

    public class Animator : Behaviour
    {
        internal class State
        {
            public string name;
            public float length;
            public string next;
            public AnimationClip clip;
        }

        List<State> states = new List<State>();
        [System.NonSerialized] State current;
        [System.NonSerialized] float currentTime;
        [System.NonSerialized] State target;
        [System.NonSerialized] float targetTime;
        [System.NonSerialized] float fadeLength;
        [System.NonSerialized] float fadeTime;
        public float speed = 1;

        public void AddState(string name, float length, string next = null)
        {
            states.Add(new State { name = name, length = length, next = next, clip = new AnimationClip { name = name, length = length } });
            if (enabledState)
            {
                OnEnable();
            }
        }

        // A state's full name may carry its layer ("Base Layer.run").
        internal static bool NameIs(string stateName, string name) => stateName == name || stateName.EndsWith("." + name);

        State Get(string name) => states.FirstOrDefault(s => NameIs(s.name, name));

        void OnEnable()
        {
            if (current == null && states.Count > 0)
            {
                current = states[0];
                currentTime = 0;
            }
        }

        void OnDisable()
        {
            current = null;
            target = null;
        }

        public void Play(string stateName)
        {
            State s = Get(stateName);
            if (s == null)
            {
                Debug.LogWarning("Animator.Play: state " + stateName + " not found");
                return;
            }
            current = s;
            currentTime = 0;
            target = null;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            State s = Get(stateName);
            if (s == null)
            {
                return;
            }
            if (current == null || normalizedTransitionDuration <= 0)
            {
                Play(stateName);
                return;
            }
            StartTransition(s, normalizedTransitionDuration * current.length, 0);
        }

        void StartTransition(State s, float duration, float startTime)
        {
            target = s;
            targetTime = startTime;
            fadeLength = duration;
            fadeTime = 0;
        }

        internal void Tick(float deltaTime)
        {
            if (current == null)
            {
                return;
            }
            float dt = deltaTime * speed;
            currentTime += dt;
            if (target != null)
            {
                targetTime += dt;
                fadeTime += dt;
                if (fadeTime >= fadeLength)
                {
                    current = target;
                    currentTime = targetTime;
                    target = null;
                }
                return;
            }
            if (current.next != null)
            {
                float fade = Mathf.Min(0.25f, current.length / 4);
                if (currentTime >= current.length - fade)
                {
                    State n = Get(current.next);
                    if (n != null)
                    {
                        StartTransition(n, fade, currentTime - (current.length - fade));
                    }
                }
            }
        }

        static AnimatorStateInfo Info(State s, float t) => s == null ? default(AnimatorStateInfo) : new AnimatorStateInfo { stateName = s.name, stateTime = t, stateLength = s.length };

        /// <summary>
        /// The layer index is ignored here and every call reads one shared layer, unlike Unity,
        /// which keeps a state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(current, currentTime);

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => Info(target, targetTime);

        public bool IsInTransition(int layerIndex) => target != null;

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { c = current.clip } };
    }
}

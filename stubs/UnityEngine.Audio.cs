// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run on this machine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        static List<AudioSource> delayed = new List<AudioSource>();

        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        [System.NonSerialized] bool playing;
        [System.NonSerialized] double startTime;
        [System.NonSerialized] bool announced;

        public bool isPlaying => playing && Live && clip != null && (loop || Time.time < startTime + clip.length);

        /// <summary>
        /// Nothing is heard; playback only logs the clip name, at once or, after a delay, when Tick
        /// reaches the start time.
        /// </summary>
        public void Play() => PlayDelayed(0);

        public void PlayDelayed(float delay)
        {
            if (!Live || clip == null)
            {
                return;
            }
            playing = true;
            startTime = Time.time + delay;
            announced = false;
            if (delay <= 0)
            {
                Announce();
            }
            else if (!delayed.Contains(this))
            {
                delayed.Add(this);
            }
        }

        bool Live => enabled && gameObject.activeInHierarchy;

        void Announce()
        {
            announced = true;
            Debug.Log("sound: " + clip.name);
        }

        public void Stop()
        {
            playing = false;
            delayed.Remove(this);
        }

        void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        void OnDisable() => Stop();

        internal static void Tick()
        {
            foreach (AudioSource s in delayed.ToArray())
            {
                if (!s || !s.playing)
                {
                    delayed.Remove(s);
                }
                else if (Time.time >= s.startTime - 1e-4)
                {
                    delayed.Remove(s);
                    if (!s.announced)
                    {
                        s.Announce();
                    }
                }
            }
        }

        internal static void Clear() => delayed.Clear();
    }
}

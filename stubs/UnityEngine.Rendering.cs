// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run on this machine.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    /// <summary>
    /// Play and Stop only set the flag that isPlaying reads; unlike Unity, no particles are
    /// emitted.
    /// </summary>
    public class ParticleSystem : Component
    {
        [System.NonSerialized] bool playing;

        public bool isPlaying => playing && gameObject.activeInHierarchy;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            playing = true;
            if (withChildren)
            {
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                {
                    p.playing = true;
                }
            }
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren)
            {
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                {
                    p.playing = false;
                }
            }
        }
    }
}

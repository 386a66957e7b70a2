using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the game's sounds: one-shot effects (each on its own AudioSource, removed when it ends),
/// named music tracks and one background music. Clips are loaded from Resources by path.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager instance;

    public static AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AudioManager>();
            }
            return instance;
        }
    }

    public float bgMusicVolume = 1;

    AudioSource bgMusic;
    string bgMusicPath;
    Dictionary<string, AudioSource> musics = new Dictionary<string, AudioSource>();
    Dictionary<AudioSource, string> effects = new Dictionary<AudioSource, string>();

    /// <summary>
    /// Plays the clip after the delay and returns its length.
    /// </summary>
    public float PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        return PlaySoundEffectWithCallBack(path, volume, delay, null);
    }

    /// <summary>
    /// Plays the clip after the delay, calls back when it has played to its end, and returns its
    /// length.
    /// </summary>
    public float PlaySoundEffectWithCallBack(string path, float volume, float delay, Action callBack)
    {
        AudioSource source = AddSource(path, volume);
        effects.Add(source, path);
        StartCoroutine(PlayEffect(source, delay, callBack));
        return source.clip.length;
    }

    /// <summary>
    /// Stops every effect of that path, also the ones still waiting for their delay.
    /// </summary>
    public void StopSoundEffect(string path)
    {
        List<AudioSource> sources = effects.Where(e => e.Value == path).Select(e => e.Key).ToList();
        foreach (AudioSource source in sources)
        {
            effects.Remove(source);
            source.Stop();
            Destroy(source);
        }
    }

    /// <summary>
    /// Switches the background music; the same music already playing goes on.
    /// </summary>
    public void PlayBgMusic(string path, bool loop)
    {
        if (bgMusic == null)
        {
            bgMusic = NewSource();
        }
        if (bgMusicPath == path && bgMusic.isPlaying)
        {
            return;
        }
        bgMusicPath = path;
        bgMusic.clip = Resources.Load<AudioClip>(path);
        bgMusic.loop = loop;
        bgMusic.volume = bgMusicVolume;
        bgMusic.Play();
    }

    /// <summary>
    /// Plays a music track beside the background music; a track already playing goes on unless
    /// restart is set.
    /// </summary>
    public void PlayMusic(string path, float volume = 1, bool loop = true, bool restart = false)
    {
        AudioSource source;
        if (!musics.TryGetValue(path, out source))
        {
            source = AddSource(path, volume);
            musics.Add(path, source);
        }
        if (source.isPlaying && !restart)
        {
            return;
        }
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (musics.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }

    AudioSource AddSource(string path, float volume)
    {
        AudioSource source = NewSource();
        source.clip = Resources.Load<AudioClip>(path);
        source.volume = volume;
        return source;
    }

    AudioSource NewSource()
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        return source;
    }

    IEnumerator PlayEffect(AudioSource source, float delay, Action callBack)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        // Stopped while waiting for its delay.
        if (!effects.ContainsKey(source))
        {
            yield break;
        }
        source.Play();
        yield return new WaitForSeconds(source.clip.length);
        if (effects.Remove(source))
        {
            Destroy(source);
            if (callBack != null)
            {
                callBack();
            }
        }
    }
}

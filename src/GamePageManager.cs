using System;
using UnityEngine;

/// <summary>
/// Base of the game's pages: the current page, the celebration particles, the praise voices and
/// the purchase hooks.
/// </summary>
public class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    public ParticleSystem levelfinishParticle;
    public ParticleSystem quanpingParticle;
    public ParticleSystem quanpingsmallParticle;

    // Praise plays on the first PlayRandomSound after a reset of the count, then on every
    // SoundInterval-th call.
    const int SoundInterval = 3;
    string[] m_Sounds = new string[0];
    int m_SoundRandCount;

    protected override void Start()
    {
        gamePageInstance = this;
        // Purchases reach the page through the store bridge, so it must be listening.
        PluginManager bridge = PluginManager.Instance;
        base.Start();
    }

    /// <summary>
    /// Runs start at once when the levels are unlocked; otherwise offers all levels and runs start
    /// only once that purchase has completed.
    /// </summary>
    public void ShowSceneLock(string level, Action start)
    {
        if (UnlockManager.instance.GetUnlockAllLevel())
        {
            start();
            return;
        }
        IapPopUp.Show(IapPopUp.IapShopType.Full_Level, start);
    }

    /// <summary>
    /// Called by PluginManager when the store reports a purchase while this page is open.
    /// </summary>
    public void OnPurchased(string productId)
    {
        bool full = productId == UnlockManager.full_version;
        if (full || productId == UnlockManager.all_content)
        {
            OnUnlockContents();
            foreach (BasePopUp popup in GetComponentsInChildren<BasePopUp>())
            {
                popup.SendMessage("OnUnlockContents");
            }
        }
        if (full || productId == UnlockManager.all_level)
        {
            OnUnlockLevels();
        }
    }

    protected virtual void OnUnlockContents()
    {
    }

    protected virtual void OnUnlockLevels()
    {
    }

    public void SetSounds(params string[] sounds)
    {
        m_Sounds = sounds;
    }

    /// <summary>
    /// Plays a praise voice, but not on every call, so praise isn't repeated on each action.
    /// </summary>
    public void PlayRandomSound()
    {
        if (m_SoundRandCount % SoundInterval == 0)
        {
            PlayRandomSoundImmediately();
        }
        m_SoundRandCount++;
    }

    public void PlayRandomSoundImmediately()
    {
        if (m_Sounds.Length > 0)
        {
            AudioManager.Instance.PlaySoundEffect(m_Sounds[UnityEngine.Random.Range(0, m_Sounds.Length)]);
        }
    }

    public void ResetSoundRandCount()
    {
        m_SoundRandCount = 0;
    }
}

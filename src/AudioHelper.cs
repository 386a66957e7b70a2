using System;

/// <summary>
/// Plays the story voices with their line on the scene's BottomText; one voice at a time, stopped
/// when the text is skipped.
/// </summary>
public class AudioHelper
{
    public static readonly AudioHelper Instance = new AudioHelper();

    string voicePath;

    AudioHelper()
    {
        Messenger.AddEventListener("EVENT_SKIP_TEXT", StopVoice);
    }

    /// <summary>
    /// Plays the voice, shows the text on the right or left side and returns the voice length;
    /// done is called when the voice ends.
    /// </summary>
    public float PlaySoundEffectWithText(string path, string text, bool right, Action done)
    {
        StopVoice();
        voicePath = path;
        BottomText.Instance.ShowText(text, right);
        return AudioManager.Instance.PlaySoundEffectWithCallBack(path, 1, 0, done);
    }

    public float PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        return AudioManager.Instance.PlaySoundEffect(path, volume, delay);
    }

    void StopVoice()
    {
        AudioManager.Instance.StopSoundEffect(voicePath);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the level stories: reads the dialogue lines from dialogueCsv and plays one line each
/// time the bottom text's next button is pressed; after the last line the story ends.
/// </summary>
public class LevelStoryBase : MonoBehaviour
{
    /// <summary>
    /// The side of the bar a line is shown on.
    /// </summary>
    public enum DD
    {
        LEFT,
        RIGHT
    }

    public BottomText bottomText;
    public TextAsset dialogueCsv;
    public Sprite[] headIcons;

    public event Action OnStoryEnd;

    protected List<SoundTimeLinePlayer.TimeLineData> _datas;
    /// <summary>
    /// One side for each line, taken from the front with its line.
    /// </summary>
    protected List<DD> _direction;
    protected int _totalDialogueCount;

    protected virtual void Start()
    {
        bottomText.OnNextClick += Skip;
        ReadData();
    }

    public virtual void StartStory()
    {
    }

    protected virtual void ReadData()
    {
        _datas = SoundTimeLinePlayer.Instance.ReadVoiceData(dialogueCsv.ToString()).ToList();
        _totalDialogueCount = _datas.Count;
    }

    /// <summary>
    /// Plays the next line and waits for its voice.
    /// </summary>
    protected virtual IEnumerator StartDialogue()
    {
        yield return new WaitForSeconds(0.3f);
        SoundTimeLinePlayer.TimeLineData data = _datas[0];
        _datas.RemoveAt(0);
        bool dir = _direction[0] == DD.RIGHT;
        _direction.RemoveAt(0);
        float time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () =>
        {
        });
        yield return new WaitForSeconds(time + 0.5f);
    }

    /// <summary>
    /// Stops the current line and plays the next one, or ends the story after the last.
    /// </summary>
    public virtual void Skip()
    {
        StopAllCoroutines();
        if (_datas.Count == 0)
        {
            OnStoryFinish();
        }
        else
        {
            StartCoroutine(StartDialogue());
        }
    }

    public virtual void SkipAll()
    {
        StopAllCoroutines();
        bottomText.HideText();
        Messenger.DispatchEvent("EVENT_SKIP_TEXT");
        OnStoryFinish();
    }

    protected virtual void OnStoryFinish()
    {
        bottomText.OnNextClick -= Skip;
        GameObject go = GameObject.Find("SkipBtn");
        if (go != null)
        {
            go.SetActive(false);
        }
        if (OnStoryEnd != null)
        {
            OnStoryEnd();
        }
    }

    protected IEnumerator DelayCall(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }
}

/*
 * Plays the level-two opening cutscene as a series of voiced dialogue lines read from a CSV asset.
 * The sequence moves forward one line per next-click on the bottom text box. Each step pops the
 * front line and its side flag. CheckRoleAnimation then uses the line's one-based position to pick
 * the armature animation, the head icon and the timed sound cues. Skip cancels every pending
 * coroutine before going on, so cues scheduled for the previous line never fire late. OnFinish
 * runs once the list is empty or SkipAll is used; it leaves the second armature on screen and
 * raises OnStoryEnd.
 */
using System;
using Bone2D;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Spine.Unity;

/// <summary>
/// 第二关 开始动画
/// </summary>
public class Level2Story : MonoBehaviour
{
    public BottomText bottomText;
    public TextAsset dialogueCsv;
    public Sprite[] headIcons;
    public event Action OnStoryEnd;
    /// <summary>
    /// Number of lines parsed from the CSV. Together with the remaining count, it gives the
    /// one-based position of the line just popped.
    /// </summary>
    private int _totalDialogueCount;

    public Armature armatureStory;
    public Armature armatureStory2;

    /// <summary>
    /// Pending dialogue lines. Each StartDialogue removes the head, so the list shrinks to empty as
    /// the story advances.
    /// </summary>
    private List<SoundTimeLinePlayer.TimeLineData> _datas;
    /// <summary>
    /// Side flag for each dialogue line, consumed in step with _datas and passed to the text
    /// display. Only the eighth entry is true.
    /// </summary>
    private List<bool> _direction;
    void Start () {
        // Next-clicks on the text box drive the whole sequence through Skip.
        bottomText.OnNextClick += Skip;
        // Parsed once here. Both lists are then consumed destructively, so replaying the story
        // would need the data read again.
        ReadData();
	}

    public void StartStory()
    {
        StartAnimation();
    }

    private void StartAnimation()
    {
        StartCoroutine(StartDialogue());
    }

    private void ReadData()
    {
        _datas = SoundTimeLinePlayer.Instance.ReadVoiceData(dialogueCsv.ToString()).ToList();
        _totalDialogueCount = _datas.Count;
        //设置每一句对白方向
        var direction = new []{false, false, false, false, false, false, false, true};
        _direction = direction.ToList();
    }

    private IEnumerator StartDialogue()
    {
        yield return new WaitForSeconds(0.2f);
        {
            // The line is popped before CheckRoleAnimation runs, so the first line gets index 1:
            // with eight lines, Count drops from 8 to 7 and 8 − 7 = 1.
            var data = _datas[0];
            _datas.RemoveAt(0);
            CheckRoleAnimation(data);
            var dir = _direction[0];
            _direction.RemoveAt(0);
            // The same one-based position CheckRoleAnimation computed; with eight lines, the last
            // one gives 8.
            var index = _totalDialogueCount - _datas.Count;
            //倒牛奶
            if (index == 5)
            {
                // Holds this line's voice back four seconds, while the splash cues
                // CheckRoleAnimation scheduled at 2, 4 and 6 seconds are already counting down.
                yield return new WaitForSeconds(4.0f);
            }

            //摔打动画
            if (index == 8)
            {
                // Final line. Its sound cues are all queued first, then the armature plays
                // animation 7 and then 8, with a wait after each, before the swap to the second
                // armature.
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/stick", 1f, 2f);
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/stick", 1f, 2.5f);
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/stick", 1f, 3f);
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/stick", 1f, 4.3f);
                AudioManager.Instance.PlaySoundEffect("Vo/ahhh", 1f, 1.8f);
                AudioManager.Instance.PlaySoundEffect("Vo/scare1", 1f, 2.5f);
                AudioManager.Instance.PlaySoundEffect("Vo/scare2", 1f, 2.8f);
                AudioManager.Instance.PlaySoundEffect("Vo/scare3", 1f, 3.5f);
                armatureStory.animIndex = 7;
                // A Skip during these waits stops this coroutine, which leaves the armature swap
                // and music below to OnFinish.
                yield return new WaitForSeconds(6.0f);
                AudioManager.Instance.PlaySoundEffect("Vo/slap", 1f, 2.5f);
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1f, 2.7f);
                AudioManager.Instance.PlaySoundEffect("Vo/slap", 1f, 3.2f);
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1f, 4.2f);
                AudioManager.Instance.PlaySoundEffect("Vo/slap", 1f, 4.0f);
                armatureStory.animIndex = 8;
                yield return new WaitForSeconds(5.567f);
                armatureStory.gameObject.SetActive(false);
                armatureStory2.gameObject.SetActive(true);
                armatureStory2.animIndex = 0;
                AudioManager.Instance.PlayBgMusic("Sounds/LV1/lv1", true);
            }

            // The completion callback is empty, so the next line only starts from Skip via the
            // text box click.
            AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () =>
            {
            });
        }
    }

    /// <summary>
    /// Picks the visuals and schedules the sound cues for the line just popped. The cues delayed
    /// with DelayCall are coroutines, so a later Skip cancels any that are still pending.
    /// </summary>
    private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
    {
        var index = _totalDialogueCount - _datas.Count;
        //阿丽
        if (index == 1)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk", 1, 0);
            // The walking loop started above is stopped after 5.1 seconds. If the line is skipped
            // sooner, Skip stops it instead.
            StartCoroutine(DelayCall(5.1f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }

        //倒牛奶，喝牛奶，开心
        else if (index == 2)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk", 1, 0);
            StartCoroutine(DelayCall(6.5f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/squeezecream", 1, 0);
            }));
            StartCoroutine(DelayCall(7.6f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/drink", 1, 0);
            }));
            
            StartCoroutine(DelayCall(8.6f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }
        //瓶子面前，嗨啊，餐牌扔地上
        else if (index == 3)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk", 1, 0);
            AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1, 0);
            AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1, 1.5f);
            AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1, 3.7f);
            StartCoroutine(DelayCall(2f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }

        else if (index == 4)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk", 1, 0);
            StartCoroutine(DelayCall(5.1f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }

        // 阿丽
        else if (index == 5)
        {
            StartCoroutine(DelayCall(2f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1, 0);
            }));
            StartCoroutine(DelayCall(4f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1, 0);
            }));

            StartCoroutine(DelayCall(6f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1, 0);
            }));
        }
        
        //瓶子
        else if (index == 6)
        {
            StartCoroutine(DelayCall(1.5f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1, 0);
            }));
            StartCoroutine(DelayCall(4f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/run", 1, 0);
            }));

            StartCoroutine(DelayCall(4.3f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1, 0);
            }));
            
            StartCoroutine(DelayCall(6.5f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV2/run");
            }));
        }
        //唱歌小王子
        else if (index == 7)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV6/stamp", 1, 0.5f);
            StartCoroutine(DelayCall(3f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1, 0);
            }));
            StartCoroutine(DelayCall(4.5f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1, 0);
            }));
        }

        // Positions 1 to 6 play the armature animation with the same number. Position 7 resets to
        // animation 0, and position 8 only switches the head icon, since its animations are driven
        // from StartDialogue.
        if (index <= 6)
        {
            bottomText.headIcon.sprite = headIcons[1];
            armatureStory.animIndex = index;
        }
        {
            if (index == 7)
            {
                armatureStory.animIndex = 0;
                bottomText.headIcon.sprite = headIcons[1];
            }
            if (index == 8)
            {
                bottomText.headIcon.sprite = headIcons[0];
            }
        }
    }

    /// <summary>
    /// Cancels every pending cue and wait, including the DelayCall stops. That is why the looping
    /// walk and run sounds are stopped by hand here before moving to the next line or the finish.
    /// </summary>
    public void Skip()
    {
        StopAllCoroutines();
        AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
        AudioManager.Instance.StopSoundEffect("Sounds/LV2/run");
        if (_datas.Count == 0)
        {
            OnFinish();
        }
        else
        {
            StartCoroutine(StartDialogue());
        }
    }

    /// <summary>
    /// Jumps to the end state from any point, hiding the text box and broadcasting the skip event
    /// to other listeners.
    /// </summary>
    public void SkipAll()
    {
        StopAllCoroutines();
        bottomText.HideText();
        Messenger.DispatchEvent("EVENT_SKIP_TEXT");
        OnFinish();
    }

    /// <summary>
    /// Sets the final scene: loops stopped, background music started, and the second armature shown
    /// on animation 1 rather than the 0 it gets when the sequence plays through.
    /// </summary>
    private void OnFinish()
    {
        AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
        AudioManager.Instance.StopSoundEffect("Sounds/LV2/run");
        AudioManager.Instance.PlayBgMusic("Sounds/LV1/lv1", true);
        armatureStory.gameObject.SetActive(false);
        armatureStory2.gameObject.SetActive(true);
        armatureStory2.animIndex = 1;
        // Hides the skip button, found by name, if it exists in the scene.
        var go = GameObject.Find("SkipBtn");
        if (go != null)
        {
            go.SetActive(false);
        }
        // Subscribers are notified last, after the scene has been switched.
        OnStoryEnd();
    }

    /// <summary>
    /// Runs the callback after the delay unless StopAllCoroutines cancels it first.
    /// </summary>
    private IEnumerator DelayCall(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }
}

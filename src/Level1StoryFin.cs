/*
 * Plays the level's closing scene: after a fixed wait it takes the next voice line parsed from a
 * CSV text asset, and for the first line runs a timed sequence of armature swaps, particle effects
 * and swim and splash sounds before the line is spoken with its text. OnEnable starts the dialogue
 * coroutine and Start loads the data, which works because the coroutine's first wait outlasts the
 * gap between the two calls. The bottom text's next button calls Skip, which either runs the
 * coroutine again for the next remaining line or, once the list is empty, hides the skip button
 * and reports level completion.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Bone2D;

/// <summary>
/// 第二关结束动画
/// </summary>
public class Level1StoryFin : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Declared for listeners, but no method in this class raises it.
    /// </summary>
    public event Action OnStoryEnd;

    private void OnEnable()
    {
        StartStory();
    }

    private void Start()
    {
        // Set before the first line is spoken; CheckRoleAnimation switches it back to 0 when that
        // line is taken.
        story2.animIndex = 1;
        // The splash sound fires at 3.5 s, shortly before the dialogue coroutine's 4.2 s wait
        // ends.
        StartCoroutine(DelayCall(3.5f, delegate
        {
			AudioManager.Instance.PlaySoundEffect("Sounds/LV1/fall_into_water",1,0);
        }));
        bottomText.OnNextClick += Skip;
        ReadData();
    }

    /// <summary>
    /// 开始故事
    /// </summary>
    public void StartStory()
    {
        // Clears any sequence already running, so enabling the object again never leaves two
        // dialogue coroutines running at once.
        StopAllCoroutines();
        StartAnimation();
    }

    /// <summary>
    /// 开始动画
    /// </summary>
    private void StartAnimation()
    {
        StartCoroutine(StartDialoguef());
    }

    /// <summary>
    /// 读取数据
    /// </summary>
    private void ReadData()
    {
        // Converted to a list so each entry can be removed from the front as it is spoken.
        _datas = SoundTimeLinePlayer.Instance.ReadVoiceData(dialogueCsv.ToString()).ToList();
        // Kept fixed so total minus remaining gives the 1-based position of the line just taken:
        // with 3 lines, after the first is removed, 3 - 2 = 1.
        _totalDialogueCount = _datas.Count;
        // One side flag per spoken line, consumed from the front in step with _datas.
        _direction = new bool[] { true, true }.ToList();
		
    }

    /// <summary>
    /// 开始介绍
    /// </summary>
    IEnumerator StartDialoguef()
    {
        // OnEnable runs before Start, so this wait also gives ReadData time to fill _datas before
        // it is read.
        yield return new WaitForSeconds(4.2f);
        {
            var data = _datas[0];
            _datas.RemoveAt(0);
            CheckRoleAnimation(data);
            var dir = _direction[0];
            _direction.RemoveAt(0);

            var index = _totalDialogueCount - _datas.Count;
			// Only the first line gets the transition sequence.
			if(index==1)
			{
				diyPos.transform.localScale=new Vector3(0.01f,0.01f,0.01f);
				water1.SetActive(true);
				storyChange.gameObject.SetActive(true);
				story2.gameObject.SetActive(false);
				AudioManager.Instance.PlaySoundEffect("Sounds/LV1/swim", 1, 0);
				AudioManager.Instance.PlaySoundEffect("Sounds/LV1/swim", 1, 3.2f);
				AudioManager.Instance.PlaySoundEffect("Sounds/LV1/swim", 1, 6.4f);
				AudioManager.Instance.PlaySoundEffect("Sounds/LV1/swim", 1, 9.8f);
				
				// Timeline from here: the particle starts at 1 s, is hidden at 5 s, papWater plays
				// at 11 s, and the scene is restored at 15.2 s.
				yield return new WaitForSeconds(1f);
				chang.Play();
				AudioManager.Instance.PlaySoundEffect("Sounds/LV1/magic_tail", 1, 0);
				yield return new WaitForSeconds(4f);
				chang.gameObject.SetActive(false);
				yield return new WaitForSeconds(6f);
				papWater.gameObject.SetActive(true);
				papWater.Play();
				
				yield return new WaitForSeconds(4.2f);
				water1.SetActive(false);
				// Ends the four swim sounds scheduled above at offsets 0, 3.2, 6.4 and 9.8 s.
				AudioManager.Instance.StopSoundEffect("Sounds/LV1/swim");
				
				storyChange.gameObject.SetActive(false);
				diyPos.transform.localScale=Vector3.one;
				story2.gameObject.SetActive(true);		
				AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1, 0.5f);
				AudioManager.Instance.PlaySoundEffect("Sounds/LV2/splash", 1, 2.5f);
			}
            // The completion callback is empty, so moving to the next line depends on Skip.
            AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () =>
            {

            });
        }
    }

    private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
    {
        var index = _totalDialogueCount - _datas.Count;		
        bottomText.headIcon.sprite = headIcons[0];
		if(index==1)
		{
			story2.animIndex = 0;
		}
    }

    #region 跳过操作

    /// <summary>
    /// 跳过下一句
    /// </summary>
    public void Skip()
    {
        // Interrupts the current wait or sequence; each restart begins with the full 4.2 s wait
        // again.
        StopAllCoroutines();
        if (_datas.Count == 0)
        {
            OnFinish();
        }
        else
        {
            StartCoroutine(StartDialoguef());
        }
    }

    /// <summary>
    /// 跳过动画
    /// </summary>
    public void SkipAll()
    {
        StopAllCoroutines();
        bottomText.HideText();
        // Broadcast by name, so any listener registered for this event string is told the text was
        // skipped.
        Messenger.DispatchEvent("EVENT_SKIP_TEXT");
        OnFinish();
    }

    /// <summary>
    /// 完成动画
    /// </summary>
    private void OnFinish()
    {
        // Looked up by name across the whole scene; if nothing matches, the hiding step is
        // skipped.
        var go = GameObject.Find("SkipBtn");
        if (go != null)
        {
            go.SetActive(false);
        }
        SwimPageManager.Instance.SetLevelComplete();
    }
    IEnumerator DelayCall(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }
    #endregion
	
    public BottomText bottomText;
    /// <summary>
    /// 剧本文件
    /// </summary>
    public TextAsset dialogueCsv;

    /// <summary>
    /// 对话小人Icon
    /// </summary>
    public Sprite[] headIcons;

    private int _totalDialogueCount;
    public ParticleSystem chang;
    public ParticleSystem papWater;
    public Armature story2;
    public Armature storyChange;
    public GameObject diyPos;
    List<SoundTimeLinePlayer.TimeLineData> _datas;
    List<bool> _direction;
	public GameObject water1;
}

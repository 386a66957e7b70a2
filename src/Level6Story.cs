/*
 * Plays the last story and an epilogue. Each dialogue step pops the next line and direction,
 * switches between the story and character armatures by line number, schedules sound effects and
 * plays the line's audio with text. SkipAll and the normal finish both hide the skip button and
 * reveal the next control; OnNext then plays six narration clips, types captions for the last
 * five, may show a video ad, and only then runs the base finish.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

using Bone2D;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class Level6Story : LevelStoryBase
{
    /// <summary>
    /// Captions for clips next1 to next5, read as nextStrings[soundIndex - 2].
    /// </summary>
    List<string> nextStrings = new List<string>() {"Why is Mia running out of classroom? Will she tell her secrets to Eric. ",
                    "Mia remembers there is a video monitor in the locker room.", "The video monitor caught the person doing something to Eric's surfboard just before the  competition. ",
                    "Mia think it has something related to Eric's injury. Can she find out the truth?", "More Mermaid Secrets will be revealed. stay tuned for our next app！"};

	public Armature MiaArmature;
    public Armature StoryArmature;

    public Transform next;
    public Text nextText;
    public Image nextBG;
    public RectTransform nextDisplay;

    /// <summary>
    /// Index of the next narration clip; it is never reset, so a second OnNext goes straight to the
    /// ad and finish step.
    /// </summary>
    private int soundIndex = 0;
    protected override void Start()
	{
		base.Start();
	}

	public override void StartStory()
	{
		base.StartStory();
		StartAnimation();
	}

	protected override void ReadData()
	{
		base.ReadData();
		_direction = new[] {
				DD.RIGHT,DD.RIGHT,DD.RIGHT,DD.RIGHT
                ,DD.RIGHT,DD.RIGHT,DD.LEFT,DD.RIGHT,DD.RIGHT }.ToList();
	}

	void StartAnimation()
	{
		ShowArmature();
	}

	void ShowArmature()
	{
		
        StartCoroutine(StartDialogue());
        
	}

	protected override IEnumerator  StartDialogue()
	{
		yield return new WaitForSeconds(0.3f);

		var data = _datas[0];
		_datas.RemoveAt(0);

		CheckRoleAnimation(data);

        var dir = _direction[0] == DD.LEFT ? false : true;
        _direction.RemoveAt(0);

        float time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => {});

        yield return new WaitForSeconds(time + 0.5f);
    }

    void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
	{
		// index is the one-based number of the line just taken, e.g. 1 with nine lines and eight
		// left.
		int index = _totalDialogueCount - _datas.Count;

        Debug.Log(index);
        if (index == 2)
        {
            AudioHelper.Instance.PlaySoundEffect("Sounds/LV6/chalk", 1, 1.5f);
            AudioHelper.Instance.PlaySoundEffect("Sounds/LV6/chalk", 1, 2f);
            AudioHelper.Instance.PlaySoundEffect("Sounds/LV6/chalk", 1, 2.5f);
            AudioHelper.Instance.PlaySoundEffect("Sounds/LV6/chalk", 1, 3f);
            AudioHelper.Instance.PlaySoundEffect("Sounds/LV6/chalk", 1, 3.5f);
            AudioHelper.Instance.PlaySoundEffect("Sounds/LV6/chalk", 1, 4f);
            AudioHelper.Instance.PlaySoundEffect("Sounds/LV6/chalk", 1, 4.5f);
        }
        if (index <= 6)
            StoryArmature.animIndex = index + 1;
        else if (index == 8)
        {
            StoryArmature.gameObject.SetActive(true);
            MiaArmature.gameObject.SetActive(false);
            StoryArmature.animIndex = 0;
            AudioHelper.Instance.PlaySoundEffect("Sounds/LV6/stamp", 1, 1.5f);
            AudioHelper.Instance.PlaySoundEffect("Sounds/LV6/stamp", 1, 3);
        }
        else if (index == 9)
            StoryArmature.animIndex = 1;
        if (index == 7)
        {
            StoryArmature.gameObject.SetActive(false);
            MiaArmature.gameObject.SetActive(true);
            MiaArmature.animIndex = 8;
            bottomText.headIcon.sprite = headIcons[0];
            AudioManager.Instance.PlaySoundEffect("Sounds/LV6/runLV6", 1, 3.5f);
            StartCoroutine(DelayCall(4.33f, () => {
                AudioManager.Instance.StopSoundEffect("Sounds/LV6/runLV6");
            }));
        }
        else
        {
            bottomText.headIcon.sprite = headIcons[1];
        }
    }


 

	public override void Skip()
	{
		base.Skip();
	}

	public override void SkipAll()
	{
        // Stopping all coroutines cancels pending dialogue waits and delayed calls before the
        // finish runs.
        StopAllCoroutines();
        bottomText.HideText();
        Messenger.DispatchEvent("EVENT_SKIP_TEXT");
        OnStoryFinish();
    }

    protected override void OnStoryFinish()
    {
        bottomText.OnNextClick -= Skip;
        GameObject go = GameObject.Find("SkipBtn");
        if (go != null)
        {
            go.SetActive(false);
        }
        // base.OnStoryFinish is deferred to the end of StartText, so whatever it does waits for
        // the epilogue.
        next.gameObject.SetActive(true);
    }

    public void OnNext()
    {
        StartCoroutine(StartText());

    }

    IEnumerator StartText()
    {
        while (soundIndex < 6)
        {
            string soundName = "Sounds/LV6/next" + soundIndex;
            float clipLength =AudioHelper.Instance.PlaySoundEffect(soundName);
            soundIndex++;
            // The first clip plays with no caption; the caption panel and typing music start with
            // the second.
            if(soundIndex == 2)
            {
                nextBG.gameObject.SetActive(true);
                AudioManager.Instance.PlayMusic("Sounds/LV6/type");
            }
               
            if (soundIndex  >= 2)
            {
                nextText.text = string.Empty;
                // Text types over the clip length minus 0.2 seconds and the display slides 768
                // left per caption; a 3 second clip types for 2.8 and waits 3.8.
                nextText.DOText(nextStrings[soundIndex - 2], clipLength - 0.2f, true);
                nextDisplay.DOAnchorPosX(-768, 0.7f).SetRelative();
            }
            
            yield return new WaitForSeconds(clipLength + 0.8f);
        }
        AudioManager.Instance.StopMusicByPath("Sounds/LV6/type");
        if (!PluginManager.Instance.IsAdRemovedByIAP)
        {
            AdsManager.Instance.ShowAds(AdType.VIDEO);
        }
        yield return new WaitForSeconds(1f);
        base.OnStoryFinish();
    }
    

}

/*
 * Plays a six-line closing dialogue. Each StartDialogue call takes the next line and direction off
 * the front of their lists, switches armatures and head icons for that line, speaks it, and waits
 * until the voice ends plus 0.5s. The lines are numbered as total minus remaining, counting from
 * 1, and CheckRoleAnimation and StartDialogue both key their cases on that number.
 */
using Bone2D;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Level3FinishStory : LevelStoryBase
{
    public Armature mainArmature;
    public Armature mainArmature2;
    public Armature mainArmature3;

    public Armature upPhone;

    public SpriteRenderer storybg;

    string[] animNames = { "54", "55", "56_1", "56_2", "57", "58" };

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
        // One entry per line in order. StartDialogue consumes them front to front alongside
        // _datas, so both lists must stay the same length.
        _direction = new DD[] { DD.RIGHT,
            DD.RIGHT,
            DD.LEFT,
            DD.LEFT,DD.RIGHT,DD.RIGHT,}.ToList();
    }

    private void StartAnimation()
    {
        ShowArmature();
    }


    private void ShowArmature()
    {
        StartCoroutine(StartDialogue());
    }

    /// <summary>
    /// The number is computed after the removal: with 6 lines, the first call leaves 5 remaining,
    /// so 6 − 5 = 1.
    /// </summary>
    protected override IEnumerator StartDialogue()
    {
        yield return new WaitForSeconds(0.3f);
        var data = _datas[0];
        _datas.RemoveAt(0);
        CheckRoleAnimation(data);
        // LEFT becomes false and any other direction becomes true. The flag is passed to the text
        // display.
        var dir = _direction[0] == DD.LEFT ? false : true;
        _direction.RemoveAt(0);
        var index = _totalDialogueCount - _datas.Count;
        // Before the last line, both armatures are hidden and the phone is shown, with a message
        // sound 1s later and a further 1.2s pause.
        if (index == 6)
        {
            mainArmature.gameObject.SetActive(false);
            mainArmature2.gameObject.SetActive(false);
            upPhone.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            AudioManager.Instance.PlaySoundEffect("Sounds/LV4/message");
            yield return new WaitForSeconds(1.2f);
        }

        float time = AudioHelper.Instance.PlaySoundEffectWithText(
          data.filePath,
          data.text,
          dir,
          () =>
          {
          }
        );

        yield return new WaitForSeconds(time + 0.5f);
    }

    /// <summary>
    /// Each branch handles one line number, setting animation indices on the active armatures and
    /// choosing the speaker icon.
    /// </summary>
    void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
    {
        var index = _totalDialogueCount - _datas.Count;
        if (index == 1)
        {
            mainArmature3.animIndex = 1;
            bottomText.headIcon.sprite = headIcons[0];
        }
        if (index == 2)
        {
            mainArmature3.animIndex = 2;
            bottomText.headIcon.sprite = headIcons[0];
        }
        if (index == 3)
        {
            mainArmature3.gameObject.SetActive(false);
            mainArmature.gameObject.SetActive(true);
            mainArmature2.gameObject.SetActive(true);
            mainArmature.animIndex = 3;
            mainArmature2.animIndex = 2;
            AudioManager.Instance.PlayBgMusic("Sounds/LV1/lv1", true);
            bottomText.headIcon.sprite = headIcons[1];

        }
        if (index == 4)
        {
            mainArmature.animIndex = 4;
            mainArmature2.animIndex = 3;
            bottomText.headIcon.sprite = headIcons[1];

        }
        if (index == 5)
        {
            mainArmature.animIndex = 2;
            mainArmature2.animIndex = 1;
            bottomText.headIcon.sprite = headIcons[0];
            // The walking sound is started and stopped by two delayed calls (4 and 6), so it
            // covers the gap between them.
            StartCoroutine(DelayCall(4, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk");
            }));
            StartCoroutine(DelayCall(6, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }

        if (index == 6)
        {
            bottomText.headIcon.sprite = headIcons[0];
        }
    }



    public override void Skip()
    {
        base.Skip();


    }

    public override void SkipAll()
    {
        base.SkipAll();
    }

    protected override void OnStoryFinish()
    {
        base.OnStoryFinish();
    }
}

/*
 * Plays a short two-line dialogue. Each StartDialogue call pops the next line and direction,
 * cross-fades mainArmature to the clip for that line, speaks it, and waits for the voice time plus
 * 0.5s. When the story finishes, only mainArmature2 is left visible.
 */
using Bone2D;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Level3Story : LevelStoryBase
{
    public Armature mainArmature;
    public Armature mainArmature2;
    public Armature mainArmature3;

    string[] animNames = { "45_1", "45_2" };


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
        // The number of directions must match the number of lines, since each call removes one
        // from both lists.
        _direction = new DD[] { DD.RIGHT,
            DD.RIGHT,}.ToList();
    }

    private void StartAnimation()
    {
        ShowArmature();
    }


    private void ShowArmature()
    {
        StartCoroutine(StartDialogue());
    }

    protected override IEnumerator StartDialogue()
    {
        yield return new WaitForSeconds(0.3f);
        var data = _datas[0];
        _datas.RemoveAt(0);
        CheckRoleAnimation(data);
        var dir = _direction[0] == DD.LEFT ? false : true;
        _direction.RemoveAt(0);
        var index = _totalDialogueCount - _datas.Count;

        if (index == 5)
        {
            yield return new WaitForSeconds(2f);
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

    void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
    {

        var index = _totalDialogueCount - _datas.Count;
        mainArmature.animator.CrossFade(animNames[index - 1], 0.1f);
        bottomText.headIcon.sprite = headIcons[0];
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
        mainArmature.gameObject.SetActive(false);
        mainArmature2.gameObject.SetActive(true);
        mainArmature3.gameObject.SetActive(false);
    }
}

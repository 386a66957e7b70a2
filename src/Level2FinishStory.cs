/*
 * Drives the closing dialogue scene. StartStory shows the main character and background, then
 * starts StartDialogue. After a 0.3 s pause, StartDialogue takes the next queued line and its
 * side, sets the character's animation and speaker icon, and plays the voice with text. At the end
 * the character slides off and a second armature rides across before the base finish runs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Level2FinishStory : LevelStoryBase
{
    public Bone2D.Armature mainArmature, finishArmature;
    public SpriteRenderer storybg;

    /// <summary>
    /// One clip per dialogue step, in order; the three entries match the three directions.
    /// </summary>
    private string[] animNames = new string[3] { "30", "28", "32" };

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
        DD[] directions = new DD[]
        {
            DD.LEFT,
            DD.RIGHT , 
            DD.LEFT
        };
        _direction = directions.ToList();
    }

    void StartAnimation()
    {
        ShowArmature();
    }

    void ShowArmature()
    {
        mainArmature.transform.localScale = Vector3.one;
        storybg.gameObject.SetActive(true);
        StartCoroutine(StartDialogue());
    }

    protected override IEnumerator StartDialogue()
    {
        yield return new WaitForSeconds(0.3f);
        var data = _datas[0];
        _datas.RemoveAt(0);

        // 检查 Role 播放动画
        CheckRoleAnimation(data);

        // LEFT becomes false and anything else true, passed as the side flag for the text.
        var dir = _direction[0] == DD.LEFT ? false : true;
        _direction.RemoveAt(0);

        float audioLength = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => { });

        // 等待声音播放完毕。
        yield return new WaitForSeconds(audioLength + 0.5f);
    }

    private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
    {
        // Counts lines already taken, since StartDialogue removes the line first; with three
        // lines, the first gives step 1 and clip "30".
        var step = _totalDialogueCount - _datas.Count;
        //播放动画
        mainArmature.animator.CrossFade(animNames[step - 1], 0.1f);

        var headIconIndex = (int)data.timeLine - 1;
        // 更改头像
        if (headIconIndex >= 0 && headIconIndex < headIcons.Length)
        {
            bottomText.headIcon.sprite = headIcons[headIconIndex];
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
        // The main character exits to x 7.68 in 0.7 s; the finish armature then travels to x −8
        // over 5 s, and only then does the base finish run.
        mainArmature.transform.DOLocalMoveX(7.68f, 0.7f).OnComplete(() =>
        {
            Destroy(mainArmature.gameObject);
            finishArmature.transform.localScale = Vector3.one;
            finishArmature.PlayAnimationByIndex(0);
            finishArmature.transform.DOLocalMoveX(-8f, 5f).OnComplete(()=>
            {
                base.OnStoryFinish();
            });
            AudioManager.Instance.PlaySoundEffect("Sounds/LV2/ding", 1f, 0.2f);
        });
    }
}

/*
 * Plays an eight-line story. Each dialogue step pops the next data entry and its direction, sets
 * the speaker's head icon and armature animation by line number, plays the audio with text and
 * waits its length plus 0.5 seconds. When the story finishes the armature switches to animation 9.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

using Bone2D;

public class Level5Story : LevelStoryBase
{
	public Armature mainArmature;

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
		// One direction per dialogue line, consumed from the front in step with _datas.
		_direction = new[] {
				DD.LEFT,DD.RIGHT,DD.LEFT,DD.RIGHT,
				DD.LEFT,DD.LEFT,DD.RIGHT,DD.RIGHT}.ToList();
	}

	void StartAnimation()
	{
		ShowArmature();
	}

	void ShowArmature()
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

        float time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => {});

        yield return new WaitForSeconds(time + 0.5f);
    }

    void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
	{
		// index is the one-based number of the line just taken: with 8 lines total and 7 left it
		// is 1.
		int index = _totalDialogueCount - _datas.Count;
		if (index == 1)
        {
            bottomText.headIcon.sprite = headIcons[0];
            mainArmature.animIndex = 0;
        }

		else if (index == 2)
        {
            bottomText.headIcon.sprite = headIcons[1];
            mainArmature.animIndex = 1;
        }

		else if (index == 3)
        {
            bottomText.headIcon.sprite = headIcons[0];
            mainArmature.animIndex = 2;
        }

		else if (index == 4)
        {
            bottomText.headIcon.sprite = headIcons[1];
            mainArmature.animIndex = 3;
        }

		else if (index == 5)
        {
            bottomText.headIcon.sprite = headIcons[0];
            mainArmature.animIndex = 6;
        }

		else if (index == 6)
        {
            bottomText.headIcon.sprite = headIcons[0];
            mainArmature.animIndex = 7;
        }
        else if (index == 7)
        {
            bottomText.headIcon.sprite = headIcons[1];
            mainArmature.animIndex = 4;

            StartCoroutine(DelayCall(4.5f, () => {
                AudioHelper.Instance.PlaySoundEffect("Sounds/LV6/bell");
                AudioHelper.Instance.PlaySoundEffect("Sounds/LV6/bell", 1, 4.8f);
            }));
		}
		else if(index == 8)
        {
            bottomText.headIcon.sprite = headIcons[1];
            mainArmature.animIndex = 5;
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
        mainArmature.animIndex = 9;
	}
}

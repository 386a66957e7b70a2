/*
 * Plays a closing story. StartStory crossfades the armature into animation "79", slides it 7.68
 * units along local x over 0.7 seconds, then starts the dialogue. Each dialogue step pops the next
 * data entry and direction, sets the role animation and head icon, waits 2.5 seconds and plays the
 * line's audio with its text.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using DG.Tweening;
using Bone2D;

public class Level5FinishStory : LevelStoryBase
{
	public Armature mainArmature;
    public SpriteRenderer storybg;


    private string[] animNames = new string[] { "79" };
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
				DD.LEFT,DD.LEFT,DD.LEFT,DD.LEFT }.ToList();
	}

	void StartAnimation()
	{
		StartCoroutine(ShowArmature());
	}

	IEnumerator ShowArmature()
	{
		mainArmature.animator.CrossFade("79", 0.1f);

		yield return new WaitForSeconds(0.1f);

		mainArmature.transform.DOLocalMoveX(7.68f, 0.7f).SetRelative().OnComplete(
			() =>
			{
				StartCoroutine(StartDialogue());
			});
	}

	protected override IEnumerator StartDialogue()
	{
		yield return new WaitForSeconds(0.3f);

		var data = _datas[0];
		_datas.RemoveAt(0);

		CheckRoleAnimation(data);

        // A LEFT entry maps to false and anything else to true.
        var dir = _direction[0] == DD.LEFT ? false : true;
        _direction.RemoveAt(0);

        yield return new WaitForSeconds(2.5f);

        float time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => {});

        yield return new WaitForSeconds(time + 0.5f);
    }

    void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
	{
		// index counts lines already taken, e.g. 1 for the first line, which selects animNames[0].
		int index = _totalDialogueCount - _datas.Count;

		mainArmature.animator.CrossFade(animNames[index - 1], 0.1f);

		// timeLine is one-based here; a value of 0 or past the icon count leaves the head icon
		// unchanged.
		int headIconIndex = (int)data.timeLine - 1;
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
		base.OnStoryFinish();
	}
}

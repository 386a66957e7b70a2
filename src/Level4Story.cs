/*
 * Plays the level-4 intro dialogue, one line per StartDialogue run. StartStory leads through
 * StartAnimation and ShowArmature into the StartDialogue coroutine. Each run pops one entry from
 * _datas and one from _direction, sets the get-up armature's animation and the speaker icon, and
 * then voices the line. Skipping or finishing hides the get-up armature, shows the standby one and
 * stops the alarm sound.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Bone2D;

public class Level4Story : LevelStoryBase {

		public Armature mainArmatureGetUp;
		public Armature mainArmatureStandby;

	protected override void Start() {
		base.Start();
	}


	public override void StartStory() {
		base.StartStory();
		StartAnimation();
	}

	protected override void ReadData() {
		base.ReadData();
		// Three entries, all RIGHT, so every dialogue line is shown with dir true.
		DD[] directions = { 
			DD.RIGHT, DD.RIGHT, DD.RIGHT
		};
		_direction = directions.ToList();
	}

	private void StartAnimation() {
		ShowArmature();
	}

	private void ShowArmature() {
		StartCoroutine(StartDialogue());
	}

	protected override IEnumerator StartDialogue() {
		yield return new WaitForSeconds(0.3f);
        // Consumes one entry from each list; both lists must be non-empty, or RemoveAt(0) throws.
        var data = _datas[0];
        _datas.RemoveAt(0);

        CheckRoleAnimation(data);
        var dir = _direction[0] == DD.LEFT ? false : true;
        _direction.RemoveAt(0);

        // The count is taken after removal, so with a total of 3 and 2 left it is 1: the first
        // line gets the alarm and a 6.2s wait before speaking.
        int counterIndex = _totalDialogueCount - _datas.Count;
        if (counterIndex == 1)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV4/alarm", 1, 2.8f);
            yield return new WaitForSeconds(6.2f);
        }

        var time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () => { });
		// Holds the coroutine for the clip length plus 0.5s of padding.
		yield return new WaitForSeconds(time+0.5f);
	}

    private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data) {
        int count = _totalDialogueCount - _datas.Count;
        if (count == 1) {
            mainArmatureGetUp.animIndex = 0;
        } else if (count == 2) {
            mainArmatureGetUp.animIndex = 1;
        }

        // A timeLine of 1 selects icon 0; an index outside headIcons leaves the current icon
        // unchanged.
        int headIndex = (int)data.timeLine - 1;
        if (headIndex >= 0 && headIndex < headIcons.Length) {
            bottomText.headIcon.sprite = headIcons[headIndex];
        }
    }

	public override void Skip() {
		base.Skip();
	}

	public override void SkipAll() {
		mainArmatureGetUp.gameObject.SetActive (false);
		mainArmatureStandby.gameObject.SetActive (true);
		AudioManager.Instance.StopSoundEffect("Sounds/LV4/alarm");
		base.SkipAll();
	}

	protected override void OnStoryFinish() {
		mainArmatureGetUp.gameObject.SetActive (false);
		mainArmatureStandby.gameObject.SetActive (true);
		AudioManager.Instance.StopSoundEffect ("Sounds/LV4/alarm");
		base.OnStoryFinish ();
		// The crossfade to standby runs after the base finish logic.
		mainArmatureStandby.animator.CrossFade("standby",0.1f);
	}
}

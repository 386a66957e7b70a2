/*
 * Plays the level 1 story. Each StartDialogue call takes the next timeline entry and the next
 * direction from the front of their lists. It sets the armature animation for that line, plays
 * walking footsteps for chosen lines, and plays the voice with text, then waits the clip length
 * plus 0.5 s. ReadData supplies 14 directions, 12 right and then 2 left. Skipping stops the walk
 * sound, and finishing destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
//第一关剧情播放脚本
public class Level1Story : LevelStoryBase
{
    public Bone2D.Armature mainArmature;
    public Bone2D.Armature mainArmature2;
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

        // Direction i belongs to dialogue line i; both lists lose their front entry together, so
        // this list needs at least as many entries as _datas.
        DD[] directions = {
            DD.RIGHT,
            DD.RIGHT,
            DD.RIGHT,
            DD.RIGHT,

            DD.RIGHT,
            DD.RIGHT,
            DD.RIGHT,
            DD.RIGHT,

            DD.RIGHT,
            DD.RIGHT,
            DD.RIGHT,
            DD.RIGHT,

            DD.LEFT,
            DD.LEFT,
        };

        _direction = directions.ToList();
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
        SoundTimeLinePlayer.TimeLineData data = _datas[0];
        _datas.RemoveAt(0);
        CheckRoleAnimation(data);
        // LEFT gives false and anything else gives true; the flag is passed to
        // PlaySoundEffectWithText.
        bool dir =  (_direction[0] == DD.LEFT ? false : true);
        _direction.RemoveAt(0);
        float time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () =>
        {
        });
        // The clip length returned above, plus 0.5 s, sets how long this line holds.
        yield return new WaitForSeconds(time + 0.5f);
    }

    void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
    {
        int count = _totalDialogueCount - _datas.Count;
        if (count <= 8) {
            mainArmature.animIndex = (count -1);
        } else {
            mainArmature.gameObject.SetActive(false);
            mainArmature2.gameObject.SetActive(true);
            mainArmature2.animIndex = (count - 9);
        }

        if (count == 1)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk");
            StartCoroutine(DelayCall(7.6f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }
        else if (count == 2)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk");
            StartCoroutine(DelayCall(4.56f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }
        else if (count == 3)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk");
            StartCoroutine(DelayCall(6.86f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }
        else if (count == 4)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk");
            StartCoroutine(DelayCall(3.8f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }
        else if (count == 5)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk");
            StartCoroutine(DelayCall(2.26f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }
        else if (count == 6)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk");
            StartCoroutine(DelayCall(4.56f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }
        else if (count == 7)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk");
            StartCoroutine(DelayCall(4.56f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }
        else if (count == 8)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk");
            StartCoroutine(DelayCall(3.1f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }
        else if (count == 14)
        {
            StartCoroutine(DelayCall(3f, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV1/mia_walk");
            }));
            StartCoroutine(DelayCall(5.16f, () =>
            {
                AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
            }));
        }

        // Every line uses the first head icon.
        bottomText.headIcon.sprite = headIcons[0];

    }
    public override void Skip()
    {
        // Stops the walk sound at once instead of relying on a delayed stop still pending.
        AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
        base.Skip();
    }

    public override void SkipAll()
    {
        AudioManager.Instance.StopSoundEffect("Sounds/LV1/mia_walk");
        base.SkipAll();
    }

    protected override void OnStoryFinish()
    {
        base.OnStoryFinish();
        // The story object is removed once the story ends.
        Destroy(gameObject);
    }
}

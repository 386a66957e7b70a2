/*
 * Plays the closing story once the view has preloaded, then reports the level as finished.
 * ShowStory waits 0.1 seconds, starts the story and, when the story signals its end, runs the
 * caller's callback and then OnGameDone, which asks FinishPageManager to save completion and load
 * the map.
 */
using System.Collections;

using UnityEngine;

using DG.Tweening;

using Bone2D;

public class FinishGameViewController : BaseView
{
    [Space]
    public AudioClip bgm;
    public Level6Story story;

    public Armature mainArmature;

    void Start()
    {

    }

    public void ShowStory(System.Action callBack)
    {
        StartCoroutine(DelayCallBack(0.1f, () => {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
            story.StartStory();
            story.OnStoryEnd += () =>
            {
                // The caller's callback runs first, so the finish UI coroutine starts before the
                // level-complete coroutine.
                callBack();
                OnGameDone();
            };
        }));
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    private void ShowMagicParticle()
    {
        var magicParticle = Resources.Load<Transform>("MagicParticle");
        var particle = Instantiate(magicParticle);
        particle.gameObject.SetActive(true);
    }

    public void OnGameDone()
    {
        FinishPageManager.Instance.SetLevelComplete();
    }

    IEnumerator DelayCallBack(float delay, System.Action callBack)
    {
        yield return new WaitForSeconds(delay);

        if (callBack != null)
            callBack();
    }
}

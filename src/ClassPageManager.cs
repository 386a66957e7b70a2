/*
 * Manages this level's scene. It exposes itself as a static Instance and starts the game view once
 * loading and the scene lock are done. On level completion it saves unlock progress and picks the
 * next page. The view reports back through SetLevelComplete, and unlock events go to the UI
 * controller.
 */
using System.Collections;
using System.Collections.Generic;
using PelriVik;
using DG.Tweening;
using UnityEngine;

public class ClassPageManager : GamePageManager
{
    /// <summary>
    /// Set in Awake; the game view reaches the UI controller and particles through it.
    /// </summary>
    public static ClassPageManager Instance;

    [Space]
    public ClassUIController uiController;
    public ClassGameViewController gameViewController;
    public ParticleSystem toolDoneParticle;
    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("xxx", !PluginManager.Instance.IsAdRemovedByIAP);
        ShowSceneLock("Level5", () => {
            StartCleanup();
        });
    }

    public void StartCleanup()
    {
        BlockLayer.Show("BlockLayer2");
        gameViewController.gameObject.SetActive(true);
        // Subscribed before StartPreLoad so the event is not missed. On preload the block goes
        // away, the story plays, and the bars slide in 2 s after it ends.
        gameViewController.OnPreloaded += () =>
        {
            BlockLayer.Remove();
            gameViewController.ShowStory(() => {
                uiController.StartCoroutine(uiController.ShowUI(delay: 2f));
            });
        };
        gameViewController.StartPreLoad();
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockToolsAndDecoras();
    }
    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    public void SetLevelComplete()
    {
        StartCoroutine(ShowLevelComplete());

    }

    IEnumerator ShowLevelComplete()
    {
        // Raises the unlocked map level to 6 only when it is lower, so a replay never lowers it.
        if (UnlockManager.instance.GetUnlockMapLevel() <6)
        {
            PelriVik.BasePageManager.sharedData["UnlockedMap"] = 6;
            UnlockManager.instance.SetMapLevel(6);
        }

        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/all_done");
        levelfinishParticle.Play();
        BlockLayer.Show("BlockLayer2");
         yield return new WaitForSeconds(2f);
        BlockLayer.Remove();
        // Input stays blocked for 2 s while the effect plays. Then the map page loads if content
        // is unlocked or all presents are collected; otherwise the present popup shows.
        if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() || PresentPopupController.AllPresentGot)
        {
            PelriVik.Loading.Create("MapPage");
        }
        else
        {
            PelriVik.BasePopUp.Show<PresentPopupController>("PresentPopup");
        }
    }
}

/*
 * Runs the level as a singleton: Awake publishes the instance that the other scripts use to reach
 * the UI controller, particles and completion. After the loading screen goes away, the page enters
 * its module, and StartCure blocks input, activates the game view and starts its preload. When
 * preloading is done, it unblocks input and plays the story, then the tool phase and UI.
 * SetLevelComplete raises the unlocked map level to at least 2, saves the completion count, plays
 * effects with input blocked for 2 s, then loads the map or shows the present popup.
 */
using System.Collections;

/// <summary>
/// 治疗游戏管理类
/// </summary>
public class SwimPageManager : GamePageManager
{
    public static SwimPageManager Instance;
    [UnityEngine.Space]
    public SwimUIController uiController;
    public SwimGameViewController gameViewController;

    public UnityEngine.ParticleSystem toolDoneParticle;

    #region 基类方法

    private void Awake()
    {
        // Set in Awake so other scripts can use Instance from their Start onward.
        Instance = this;
    }


    protected override void Init()
    {
    }

    /// <summary>
    /// 加载完界面后执行，规定一个时间后执行
    /// </summary>
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("xxx", !PluginManager.Instance.IsAdRemovedByIAP);
        StartCure();
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartCure()
    {
        BlockLayer.Show("BlockLayer2");
        gameViewController.gameObject.SetActive(true);
        //当资源加载完成之后开始游戏
        gameViewController.OnPreloaded += () =>
        {
            BlockLayer.Remove(0f);
            gameViewController.ShowStory(() =>
            {                
                gameViewController.ShowMia();
                uiController.StartCoroutine(uiController.ShowUI(1f));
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
        // Only raises the stored map level and never lowers it.
        if (UnlockManager.instance.GetUnlockMapLevel() < 2)
        {
            BasePageManager.sharedData["UnlockedMap"] = 2;
            UnlockManager.instance.SetMapLevel(2);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/all_done", 1, 0);
        levelfinishParticle.Play();
        BlockLayer.Show("BlockLayer2");
        yield return new UnityEngine.WaitForSeconds(2);
        BlockLayer.Remove(0f);
        // Any one of the three conditions skips the present popup and goes straight to the map
        // page.
        if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() || PresentPopupController.AllPresentGot)
        {
            Loading.Create("MapPage", 0.5f);
        }
        else
        {
            BasePopUp.Show<PresentPopupController>("PresentPopup", null);
        }
    }
    #endregion
}

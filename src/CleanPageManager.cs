/*
 * Runs the cleaning level's page flow. Awake publishes the instance through the static Instance
 * that the game view reads. When loading is removed, it enters the module and shows the scene
 * lock, then StartMakeup preloads the game view, plays its story and shows the UI.
 * SetLevelComplete records progress and sends the player to the map or to a present popup.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class CleanPageManager : GamePageManager
{
    public static CleanPageManager Instance = null;
    [Space]
    public CleanUIController uiController = null;
    public CleanGameViewController gameViewController = null;
    public ParticleSystem toolDoneParticle;
    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("xxx", !PluginManager.Instance.IsAdRemovedByIAP);
        ShowSceneLock("Level3", () => {
            StartMakeup();
        });
    }

    public void StartMakeup()
    {
        BlockLayer.Show("BlockLayer2");
        gameViewController.gameObject.SetActive(true);
        // The handler is attached before StartPreLoad so that a preload finishing at once still
        // reaches it; input stays blocked until it fires.
        gameViewController.OnPreloaded += () =>
        {
            BlockLayer.Remove();
            gameViewController.ShowStory(() => {
                uiController.StartCoroutine(uiController.ShowUI(0.7f));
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

    private IEnumerator ShowLevelComplete()
    {
        // The unlocked map level only ever rises: it is set to 4 when lower, and a higher value is
        // left as it is.
        if(UnlockManager.instance.GetUnlockMapLevel() < 4)
        {
            sharedData["UnlockedMap"] = 4;
            UnlockManager.instance.SetMapLevel(4);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/all_done");
        levelfinishParticle.Play();
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2f);
        BlockLayer.Remove();
        // After the two-second blocked celebration, any one of the three unlock conditions sends
        // the player to MapPage; otherwise the present popup is shown.
        if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() || PresentPopupController.AllPresentGot)
        {
            Loading.Create("MapPage", 0.5f);
        }else
        {
            BasePopUp.Show<PresentPopupController>("PresentPopup", null);
        }

    }

}

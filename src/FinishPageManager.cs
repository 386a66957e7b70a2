/*
 * Drives the finish page: after loading it shows a scene lock, then activates the game view, waits
 * for its preload and plays its story. When the story ends the UI slides in while completion is
 * saved and the map page loads. Instance is set in Awake so the view controller can call
 * SetLevelComplete.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class FinishPageManager : GamePageManager
{
    public static FinishPageManager Instance;

    [Space]
    public FinishUIController uiController;
    public FinishGameViewController gameViewController;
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
        ShowSceneLock("Level6", StartFinish);
    }

	public void StartFinish()
    {
        BlockLayer.Show("BlockLayer2");

        gameViewController.gameObject.SetActive(true);
        // Subscribing before StartPreLoad means the handler is in place whenever the preload
        // reports completion; the block layer shown above stays up until then.
        gameViewController.OnPreloaded += () =>
        {
            BlockLayer.Remove();
            gameViewController.ShowStory(() => {
                uiController.StartCoroutine(uiController.ShowUI(2f));
            });
        };
        gameViewController.StartPreLoad();
    }



    protected override void OnUnlockContents()
    {
    }

    protected override void OnUnlockLevels()
    {
    }

    public void SetLevelComplete()
    {
        StartCoroutine(ShowLevelComplete());
    }

    IEnumerator ShowLevelComplete()
    {
        BlockLayer.Show("BlockLayer2");
        UnlockManager.instance.SaveLvCompleteCount();

        // Input stays blocked for one second after the count is saved, then the map page loads.
        yield return new WaitForSeconds(1f);
        BlockLayer.Remove();
        Loading.Create("MapPage");
    }


}

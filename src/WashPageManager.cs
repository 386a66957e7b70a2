/*
 * Sets up this level's page and handles its completion. Awake publishes the instance through the
 * static Instance, which the game view uses to reach uiController and the particles. After
 * loading, OnLoadingRemoved enters the module and shows the scene lock; StartMakeFood then blocks
 * input until the game view preloads, runs its story, and shows the UI two seconds later.
 * ShowLevelComplete saves progress, plays feedback, and then loads the map or opens the present
 * popup.
 */
using UnityEngine;

using DG.Tweening;
using System.Collections;

public class WashPageManager : GamePageManager {
    /// <summary>
    /// Assigned in Awake without a check, so the most recently awakened manager is the one other
    /// scripts reach.
    /// </summary>
    public static WashPageManager Instance;
    [Space]

    public WashUIController uiController;

    public WashGameViewController gameViewController;
    public ParticleSystem toolDoneParticle;
 
	private void Awake()
    {
        Instance = this;
    }
    
    protected override void Init()
	{
    }

	protected override void OnLoadingRemoved ()
	{
	    ModuleManager.Instance.EnterModule ("xxx", !PluginManager.Instance.IsAdRemovedByIAP);

        ShowSceneLock("Level4",()=>
        { 
            StartMakeFood();
        });

    }

    public void StartMakeFood()
    {
        BlockLayer.Show("BlockLayer2");
        gameViewController.gameObject.SetActive(true);
        // The handler is attached before StartPreLoad, so it is in place when preloading
        // completes.
        gameViewController.OnPreloaded += () =>
        {
            BlockLayer.Remove(0);

            gameViewController.ShowStory(() =>
            {
                uiController.StartCoroutine(uiController.ShowUI(2f));
            });

        };
        gameViewController.StartPreLoad();
    }


    protected override void OnUnlockContents ()
	{
		uiController.UnlockToolsAndDecoras ();
	}

	protected override void OnUnlockLevels ()
	{
		uiController.UnlockLevels ();
	}

	public void SetLevelComplete()
	{
        StartCoroutine(ShowLevelComplete());
	}

	IEnumerator ShowLevelComplete()
	{ 
	    // This only raises the unlocked map level: a stored 3 becomes 5, while a stored 7 stays 7.
	    if (UnlockManager.instance.GetUnlockMapLevel() < 5)
	    {
	        sharedData["UnlockedMap"] = 5;
	        UnlockManager.instance.SetMapLevel(5);
	    }

	  UnlockManager.instance.SaveLvCompleteCount();
	   AudioManager.Instance.PlaySoundEffect("UI/all_done");
        levelfinishParticle.Play();

	    BlockLayer.Show("BlockLayer2");
		yield return new WaitForSeconds(2f);
	    BlockLayer.Remove();
	    // If all content is unlocked, the full version is unlocked, or every present has been
	    // collected, the game goes straight to the map; otherwise it opens the present popup.
	    if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() || PresentPopupController.AllPresentGot)
	            Loading.Create("MapPage", 0.5f);
	    else
	        BasePopUp.Show<PresentPopupController>("PresentPopup");
   

    }




}

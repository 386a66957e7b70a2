/*
 * Scene manager for the makeup page, reachable through the static Instance set in Awake. After
 * loading is removed it enters the module and starts the game view: input is blocked until
 * preloading finishes, then the story plays and the UI shows 0.7s later. On level complete it
 * records progress, plays effects for 2s, then loads the map or shows the present popup.
 */
using UnityEngine;
using System.Collections;

public class MakeupPageManager : GamePageManager {
	public static MakeupPageManager Instance;

	[Space]
	public MakeupUIController uiController;
	public MakeupGameViewController gameViewController;

	public ParticleSystem toolDoneParticle;

	void Awake() {
		Instance = this;
	}

	protected override void Init() {
		
	}

	protected override void OnLoadingRemoved() {
		ModuleManager.Instance.EnterModule ("comb1.0_core_makeup", !PluginManager.Instance.IsAdRemovedByIAP);
		StartMakeup();
	}

	public void StartMakeup() {
		BlockLayer.Show("BlockLayer2");
		gameViewController.gameObject.SetActive (true);
		// Subscribed before StartPreLoad so the handler is in place when preloading reports
		// completion.
		gameViewController.OnPreloaded += () => {
			BlockLayer.Remove(0);
			gameViewController.ShowStory (() => {
				uiController.StartCoroutine (uiController.ShowUI (0.7f));
			});
		};
		gameViewController.StartPreLoad ();
	}

	protected override void OnUnlockContents() {
		uiController.UnlockToolsAndDecoras ();
	}

	protected override void OnUnlockLevels() {
		uiController.UnlockLevels ();
	}

	public void SetLevelComplete () {
		StartCoroutine (ShowLevelComplete ());
	}

	IEnumerator ShowLevelComplete() {
		// Map unlock is only raised: levels below 3 become 3, and higher levels stay as they are.
		if(UnlockManager.instance.GetUnlockMapLevel()<3) {
			BasePageManager.sharedData["UnlockedMap"] = 3;
			UnlockManager.instance.SetMapLevel (3);
		}
		UnlockManager.instance.SaveLvCompleteCount ();
		AudioManager.Instance.PlaySoundEffect ("UI/all_done");
		levelfinishParticle.Play ();
		BlockLayer.Show("BlockLayer2");
		yield return new WaitForSeconds (2);
		BlockLayer.Remove (0);
		// Any full-unlock flag or having all presents leads straight to MapPage after a 0.5s load;
		// otherwise the present popup is shown.
		if (UnlockManager.instance.GetUnlockAllContent () || UnlockManager.instance.GetUnlockFullVersion () || PresentPopupController.AllPresentGot) {
			Loading.Create ("MapPage", 0.5f);
		} else {
			BasePopUp.Show<PresentPopupController> ("PresentPopup", null);
		}

	}
}

/*
 * Runs a single-tap pimple popup. Tapping the image disables it, hides the glove, blocks input and
 * plays pimple animation 0. When that animation ends, the particle and sound play, and the popup
 * closes and reports to the game view controller. CloseAdd, after 1s, resets tools[2] of the game
 * view controller.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Bone2D;

public class PopPimplePopupController : BasePopUp {
	public RectTransform handTip;
	public RectTransform handClickTip;
	public ParticleSystem doneParticle;

	public Armature glove;
	public Armature pimple;

	/// <summary>
	/// Static, so once any instance sets it to true it stays true for later popups as well.
	/// </summary>
	private static bool _isPlayHurtVoice=false;

	private void Awake() {
	}

	protected override IEnumerator Start() {
		checkViewLoaded = WashPageManager.Instance.gameViewController;
		return base.Start();
	}

	protected override void OnUnlockContents() {
	}

	protected override void OnStart() {
		base.OnStart();
	}
		
	public void OnPopPimp(Image img) {
		// Turning off the raycast stops a second tap from replaying the pop.
		img.raycastTarget = false;
		glove.gameObject.SetActive (false);
		BlockLayer.Show ("BlockLayer2");
		pimple.PlayAnimationByIndex(0, () => {
			doneParticle.Play ();
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
			OnFinished ();
		});
		AudioManager.Instance.PlaySoundEffect ("Sounds/LV4/pimple");
		if (!_isPlayHurtVoice) {
			_isPlayHurtVoice = true;
		}
	}

	private IEnumerator delayCallFunc(float delay , System.Action callBack){
		yield return new WaitForSeconds (delay);
		callBack ();
	}

	protected override void OnShow() {
		base.OnShow();
	}

	private void OnFinished() {
		Close ();
		BlockLayer.Remove (0.2f);
		WashPageManager.Instance.gameViewController.OnPopPimpleDone ();
	}

	/// <summary>
	/// After 1s, sets the colour of tools[2], sends it back to its drag start and re-enables touch
	/// on it.
	/// </summary>
	public void CloseAdd(){
		StartCoroutine (delayCallFunc (1, () => {
			WashPageManager.Instance.gameViewController.tools [2].GetComponent <Image> ().color = new Color (255, 255, 255, 255);
			WashPageManager.Instance.gameViewController.tools [2].GetComponent<CollisionTriggerTool> ().drager.BackPosition ();
			WashPageManager.Instance.gameViewController.tools [2].GetComponent<CollisionTriggerTool> ().SetTouchEnable (true);
		}));
	}

	protected override void OnClose() {
		base.OnClose();
	}
}

/*
 * Lets the player pick one of four hair looks on the standby character armature. OnShow finds
 * lv4standby by a fixed Container/StoryView path under the game view controller, so One through
 * Four can only run after the popup is shown. Each option toggles the Mhair0 and Mhiar0_1 slots
 * and sets their display indices. OnFinish closes the popup, calls Over2 on the game view
 * controller and removes the block layer.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Bone2D;

public class HairPopupController : BasePopUp {
	private Armature lv4standby;

	private void Awake() {
	}

	protected override IEnumerator Start() {
		checkViewLoaded = WashPageManager.Instance.gameViewController;
		return base.Start();
	}

	protected override void OnStart() {
		base.OnStart();
	}

	protected override void OnShow() {
		base.OnShow();
		// If any name in this chain is missing, Find returns null and the next call throws a
		// NullReferenceException.
		lv4standby = WashPageManager.Instance.gameViewController.transform.Find ("Container").Find ("StoryView").Find ("lv4standby").GetComponent<Armature>();
	}

	/// <summary>
	/// Shows both slots, with Mhair0 at index 3 and Mhiar0_1 at index 2.
	/// </summary>
	public  void One() {
		lv4standby.transform.Find ("slots").Find ("Mhair0").gameObject.SetActive (true);
		lv4standby.transform.Find ("slots").Find ("Mhiar0_1").gameObject.SetActive (true);
		lv4standby.transform.Find ("slots").Find ("Mhair0").GetComponent<Slot> ().displayIndex = 3;
		lv4standby.transform.Find ("slots").Find ("Mhiar0_1").GetComponent<Slot> ().displayIndex = 2;
	}
	/// <summary>
	/// Hides Mhair0 and shows Mhiar0_1 at index 0.
	/// </summary>
	public  void Two() {
		lv4standby.transform.Find ("slots").Find ("Mhair0").gameObject.SetActive (false);
		lv4standby.transform.Find ("slots").Find ("Mhiar0_1").gameObject.SetActive (true);
		lv4standby.transform.Find ("slots").Find ("Mhiar0_1").GetComponent<Slot> ().displayIndex = 0;
	}
	/// <summary>
	/// The mirror of Two: shows Mhair0 at index 1 and hides Mhiar0_1.
	/// </summary>
	public  void Three() {
		lv4standby.transform.Find ("slots").Find ("Mhair0").gameObject.SetActive (true);
		lv4standby.transform.Find ("slots").Find ("Mhair0").GetComponent<Slot> ().displayIndex = 1;
		lv4standby.transform.Find ("slots").Find ("Mhiar0_1").gameObject.SetActive (false);
	}
	/// <summary>
	/// Shows both slots, with Mhair0 at index 2 and Mhiar0_1 at index 1.
	/// </summary>
	public  void Four() {
		lv4standby.transform.Find ("slots").Find ("Mhair0").gameObject.SetActive (true);
		lv4standby.transform.Find ("slots").Find ("Mhiar0_1").gameObject.SetActive (true);
		lv4standby.transform.Find ("slots").Find ("Mhair0").GetComponent<Slot> ().displayIndex = 2;
		lv4standby.transform.Find ("slots").Find ("Mhiar0_1").GetComponent<Slot> ().displayIndex = 1;
	}
	private IEnumerator DelayCallFunc(float delay, System.Action callback) {
		yield return new WaitForSeconds(delay);
		callback();
	}

	public void OnFinish() {
		Close ();
		WashPageManager.Instance.gameViewController.Over2();
		BlockLayer.Remove ();
	}

	protected override void OnClose() {
		base.OnClose();
	}
}

/*
 * Runs a two-step dental popup driven by drag-and-drop tools. On show the hook tool slides in.
 * Dropping the hook on a target plays the hook's grab animation, throws a fading copy of the
 * target's sprite, and blanks the target slot. It then swaps the hook for the gun tool. Dropping
 * the gun grows and later fades the target's "Glue" child, hides the target's first child, and
 * after a delay sends the gun back. When that return tween ends, OnFinish runs, and OnClose
 * reports completion only when _isFinish is set.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Bone2D;

/// <summary>
/// 刷牙
/// </summary>
public class BrushTeethPopupController : BasePopUp {
	public RectTransform handTip;
	public RectTransform hookTool;
	public RectTransform gunTool;
	/// <summary>
	/// Sparkle effect, played once at the end of each tool step.
	/// </summary>
	public ParticleSystem blingbling;
	public ParticleSystem doneParticle;

	private bool _isFinish;

	/// <summary>
	/// Both tools start hidden; OnShow reveals the hook, and the hook step reveals the gun.
	/// </summary>
	private void Awake() {
		hookTool.gameObject.SetActive(false);
		gunTool.gameObject.SetActive(false);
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
		hookTool.gameObject.SetActive(true);
		// Relative move 768 units to the left over 0.7s, with an OutBack overshoot.
		hookTool.DOAnchorPosX(-768, 0.7f).SetRelative().SetEase(Ease.OutBack);
	}

	public void OnHookHoverTarget(CollisionTriggerTool tool) {
		Transform dropPrefab = Resources.Load<Transform> ("DropDirty");
		Transform drop = Object.Instantiate (dropPrefab);
		drop.parent = container;
		// The target, its parent and its world position are captured here because the animation
		// callback below runs later, after RemoveCurrentCollider has already been called on the
		// tool.
		Transform targetCollider = tool.currentCollider.transform;
		Transform currentTargetParent = tool.currentCollider.transform.parent;
		Vector3 position = targetCollider.position;

		AudioManager.Instance.PlaySoundEffect("Sounds/LV4/plier");

		Armature hook = tool.GetComponentInChildren<Armature>();
		// Animation index 1 is the grab; once it ends, index 0 is played again.
		hook.PlayAnimationByIndex(1, () => {
			hook.PlayAnimationByIndex(0);

			drop.position = position;
			Image dropImage = drop.GetComponent<Image> ();
			dropImage.sprite = currentTargetParent.GetComponentInChildren<Image> ().sprite;
			dropImage.SetNativeSize ();
			// The drop makes one relative jump down 1 unit with power 1, spinning 360° and fading
			// over the same 0.7s, and is destroyed when the fade completes.
			dropImage.rectTransform.DOJump (new Vector3 (0, -1, 0), 1, 1, 0.7f).SetRelative ();
			dropImage.rectTransform.DORotate (new Vector3 (0, 0, 360), 0.7f).SetRelative ();
			dropImage.DOFade(0, 0.7f).OnComplete(()=>{
				Destroy(drop.gameObject);
			});
			// Setting displayIndex to -1 on the target slot happens after its sprite has been
			// copied onto the drop.
			currentTargetParent.GetComponent<Slot>().displayIndex = -1;
		});
		tool.RemoveCurrentCollider(() => {
			// The swap to the gun waits 0.8s after the collider is removed, so the drop's 0.7s
			// tweens have time to play out.
			StartCoroutine(DelayCallFunc(0.8f, () => {
				tool.SetDragEnable(false);
				blingbling.Play ();
				AudioManager.Instance.PlaySoundEffect("UI/shiny");
				hookTool.gameObject.SetActive(false);
				gunTool.gameObject.SetActive(true);
				gunTool.DOAnchorPosX(-768, 0.7f).SetRelative().SetEase(Ease.OutBack);
			}));
		}, true);
	}

	public void OnGunHoverTarget(CollisionTriggerTool tool){
		AudioManager.Instance.PlaySoundEffect("Sounds/LV2/squeezecream");
		Transform dropPrefab = Resources.Load<Transform> ("DropDirty");
		Transform drop = Object.Instantiate (dropPrefab);
		drop.parent = container;
		Transform targetCollider = tool.currentCollider.transform;
		Transform currentTargetParent = tool.currentCollider.transform.parent;
		Vector3 position = targetCollider.position;

		// Glue scales to one over 1.7s; its 2.5s fade starts 3s after this call, so it fades from
		// about 1.3s after the scale ends.
		currentTargetParent.Find ("Glue").DOScale (Vector3.one, 1.7f);
		StartCoroutine (DelayCallFunc (3, () => {
			currentTargetParent.Find ("Glue").GetComponent<Image> ().DOFade (0, 2.5f);
		}));

        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/plier");
        Armature gun = tool.GetComponentInChildren<Armature>();
        gun.PlayAnimationByIndex(1, () => {
			gun.PlayAnimationByIndex(0);
			drop.position = position;
			drop.localScale = Vector3.one;
			Image dropImage = drop.GetComponent<Image> ();
			dropImage.sprite = currentTargetParent.GetComponentInChildren<Image> ().sprite;
			dropImage.SetNativeSize ();
			dropImage.DOFade (0, 0.7f).OnComplete (() => {
				AudioManager.Instance.PlaySoundEffect("UI/shiny");
				doneParticle.transform.position = dropImage.transform.position;
				doneParticle.Play();
				Destroy (drop.gameObject);
			});
			currentTargetParent.GetChild(0).gameObject.SetActive(false);
		});
		tool.RemoveCurrentCollider(() => {
			// After 3.5s the gun is sent back, and the handler added to OnTweenOverAction runs
			// OnFinish when that return tween ends.
			StartCoroutine(DelayCallFunc(3.5f, () => {
				tool.SetDragEnable(false);
				blingbling.Play ();
				AudioManager.Instance.PlaySoundEffect("UI/shiny");
				tool.drager.BackPosition();
				tool.drager.OnTweenOverAction += (obj)=>{
					OnFinish();
				};
			}));
			// Input stays blocked from here until OnFinish removes the block layer.
			BlockLayer.Show("BlockLayer2");
		},true);
	}

	/// <summary>
	/// Waits delay seconds of scaled game time, then invokes callback once.
	/// </summary>
	private IEnumerator DelayCallFunc(float delay, System.Action callback) {
		yield return new WaitForSeconds(delay);
		callback();
	}

	private void OnFinish() {
		Close ();
		_isFinish = true;
		BlockLayer.Remove ();
	}

	/// <summary>
	/// Game view controller is notified only after OnFinish has set _isFinish.
	/// </summary>
	protected override void OnClose() {
		base.OnClose();
		if (_isFinish) {
			WashPageManager.Instance.gameViewController.OnBrushToothDone ();
		}
	}
}

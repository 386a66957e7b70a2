/*
 * Drives a juice-making popup as a chain of input gates, where each step turns on raycastTarget
 * for the next target and moves handClickTip onto it. Three fruits dropped on the juicer set the
 * juice colour and build up the fruit image. After the third, animation 1 plays and the milk
 * becomes clickable. Milk plays animation 2 and brings in the ice tool. Dropping the ice enables
 * the juicer button, which plays animations 3 and 4 and enables the cup. The cup plays animation
 * 5, slides the armature and finishes. OnClose hands this instance to OnMakeJuiceDone only after
 * that finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bone2D;
using DG.Tweening;

public class MakeJuicePopupController : BasePopUp {
	public RectTransform handTip;
	public RectTransform handClickTip;
	[Space]
	public ParticleSystem doneParticle;
	public RectTransform fruitContainer;
	public RectTransform toolIce;

	public Armature mainArmature;
	private Image juicerFruit;
	private Image juicerBtn;
	private Image juicerCup;
	private Image milk;
	private Slot juicerJuiceSlot;
	private Slot pourJuiceSlot;
	private Slot cupJuiceSlot;

	private int _fruitAddCount=0;
	[HideInInspector]
	public int juiceColorIndex;

	private bool _isFinish;

	/// <summary>
	/// Caches images and slots by fixed paths under mainArmature; a missing path makes Find return
	/// null, and GetComponent then throws.
	/// </summary>
	private void Awake() {
		juicerFruit = mainArmature.transform.Find ("slots/juicer2_1/fruit").GetComponent<Image>();
		juicerBtn = mainArmature.transform.Find ("slots/juicer1/JuicerBtnClick").GetComponent<Image>();
		juicerCup = mainArmature.transform.Find ("slots/juicer2_1/JuicerCupClick").GetComponent<Image>();
		milk = mainArmature.transform.Find ("slots/Milk_2/MilkClick").GetComponent<Image>();
		juicerJuiceSlot = mainArmature.transform.Find ("slots/juicer2_2").GetComponent<Slot>();
		pourJuiceSlot = mainArmature.transform.Find ("slots/juicer3").GetComponent<Slot>();
		cupJuiceSlot = mainArmature.transform.Find ("slots/cup_2").GetComponent<Slot>();

	}

	/// <summary>
	/// The same index goes to the juicer, pour-stream and cup slots so the three show matching
	/// juice, and each slot then refreshes its display.
	/// </summary>
	private void ChangeJuiceColor(int colorIndex) {
		juicerJuiceSlot.displayIndex = colorIndex;
		pourJuiceSlot.displayIndex = colorIndex;
		cupJuiceSlot.displayIndex = colorIndex;
		juicerJuiceSlot.UpdateCurrentDisplay();
		pourJuiceSlot.UpdateCurrentDisplay();
		cupJuiceSlot.UpdateCurrentDisplay();
	}

	protected override IEnumerator Start() {
		checkViewLoaded = WashPageManager.Instance.gameViewController;
		return base.Start();
	}

	protected override void OnStart() {
		base.OnStart();
	}

	private IEnumerator delayCallFunc(float delay,System.Action callBack){
		yield return new WaitForSeconds (delay);
		callBack ();
	}

	protected override void OnShow() {
		base.OnShow();
		ShowHandSelectTip ();
	}

	private void ShowHandSelectTip() {
		handTip.DOKill();
		handTip.gameObject.SetActive(true);
		// DOKill stops any earlier tip tween first; the tip then moves to the cup over 2s, loops 3
		// times (about 6s) and hides.
		handTip.DOMove (juicerCup.transform.position, 2).SetLoops(3).SetEase (Ease.InOutSine).OnComplete (() => {
			handTip.gameObject.SetActive (false);
		});
	}

	public void OnMilkClick(Image btn) {
		AudioManager.Instance.PlaySoundEffect ("Sounds/LV4/pourwater", 1, 1);
		// Turning off the raycast makes the button ignore further clicks.
		btn.raycastTarget = false;
			handClickTip.gameObject.SetActive (false);
		mainArmature.PlayAnimationByIndex(2, () => {
			toolIce.gameObject.SetActive (true);
			// The ice tool slides 768 units to the right after a 0.8s delay.
			toolIce.DOAnchorPosX (768, 0.7f).SetRelative ().SetDelay(0.8f);
		});
	}

	public void OnJuicerBtnClick(Image btn) {
		AudioManager.Instance.PlaySoundEffect ("Sounds/LV4/stir", 1, 0.5f);
		btn.raycastTarget = false;
		handClickTip.gameObject.SetActive (false);
		// The fruit inside the juicer fades out to clear as it is blended.
		DOTween.To(()=>juicerFruit.color, c => juicerFruit.color = c, Color.clear, 0.5f); 
		mainArmature.PlayAnimationByIndex (3,()=>{
			mainArmature.PlayAnimationByIndex (4,()=>{
				juicerCup.raycastTarget = true;
				handClickTip.gameObject.SetActive (true);
				handClickTip.position = juicerCup.transform.position;
			});
		});
	}

	public void OnJuicerCupClick(Image btn) {
		btn.raycastTarget = false;
		handClickTip.gameObject.SetActive (false);
		AudioManager.Instance.PlaySoundEffect ("Sounds/LV4/pourwater", 1, 0.5f);
		BlockLayer.Show ("BlockLayer2");
		mainArmature.PlayAnimationByIndex (5, () => {
			// Slides the armature 2 world units to the right before the finish effects.
			mainArmature.transform.DOMoveX (2, 0.7f).SetRelative ().OnComplete (() => {
				doneParticle.Play ();
				AudioManager.Instance.PlaySoundEffect("UI/shiny");
				BlockLayer.Remove ();
				OnFinished ();
			});
		});
	}
	public void OnFruitHover(CollisionTriggerTool tool) {
		var fruit = tool.GetComponent<ColorFruit> ();
		// Enum order maps to the slot index (Yellow 0, Red 1, Green 2, Purple 3), and each drop
		// recolours the juice, so the last fruit dropped sets the final colour.
		juiceColorIndex = (int)fruit.juiceColor;
		ChangeJuiceColor (juiceColorIndex);
		// Pre-increment: the first drop makes the count 1 and the third makes it 3. At 3, all
		// fruits in fruitContainer stop taking raycasts, and the milk step starts after 1s.
		if(++_fruitAddCount == 3) {
			foreach (Transform f in fruitContainer) {
				f.GetComponent<Image> ().raycastTarget = false;
			}
			StartCoroutine (delayCallFunc (1f,()=>{
				mainArmature.PlayAnimationByIndex (1, () => {
					milk.raycastTarget = true;
					handClickTip.gameObject.SetActive (true);
					handClickTip.position = milk.transform.position;
				});
			}));
		}
		tool.SetDragEnable(false);

		// Adds 0.33 alpha after a 0.5s delay; for example, starting from alpha 0, three fruits
		// reach 0.99.
		DOTween.To(()=>juicerFruit.color, c => juicerFruit.color = c, juicerFruit.color + new Color(0,0,0,0.33f), 0.5f).SetDelay (0.5f); 
		BlockLayer.Show ("BlockLayer2");
		float animDuration = 0.8F;
		// Jumps 0.1 units to the right of and 2 above the collider, then sprays child 1's
		// particle, fades and destroys the fruit. The block layer shown just before is removed
		// only after that fade.
		tool.transform.DOJump(tool.currentCollider.transform.position + new Vector3(0.1f,2,0), 0.7f, 1, animDuration).OnComplete (() => {
			AudioManager.Instance.PlaySoundEffect ("Sounds/LV4/addpowder");
			ParticleSystem ps  = tool.transform.GetChild(1).GetComponent<ParticleSystem> ();
			ps.gameObject.SetActive (true);
			ps.Play ();
			tool.GetComponent<Image> ().DOFade (0, animDuration).OnComplete (() => {
				Destroy (tool.gameObject);
				BlockLayer.Remove ();
			});
		});

	}

	/// <summary>
	/// The ice jumps into the juicer while spinning, halving in scale and fading after a 0.2s
	/// delay. The ice panel then slides back 768 units and hides, and the juicer button is enabled.
	/// </summary>
	public void OnToolIceHover(CollisionTriggerTool tool) {
		tool.SetDragEnable (false);
		AudioManager.Instance.PlaySoundEffect ("Sounds/LV4/ice");
		float animDuration = 0.8f;
		tool.transform.DOJump (tool.currentCollider.transform.position, 1.5f, 1, animDuration);
		tool.transform.DORotate (new Vector3 (0, 0, 360), animDuration).SetRelative ();
		tool.transform.DOScale (Vector3.one * 0.5f, animDuration);
		tool.GetComponent<Image> ().DOFade (0, animDuration).SetDelay (0.2f).OnComplete (() => {
			toolIce.DOAnchorPosX (-768, 0.5f).SetRelative ().SetEase (Ease.InBack).OnComplete (() => {
				toolIce.gameObject.SetActive (false);
				juicerBtn.raycastTarget = true;
				handClickTip.gameObject.SetActive (true);
				handClickTip.position = juicerBtn.transform.position;
			});
		});
	}

	private void OnFinished() {
		Close ();
		_isFinish = true;
	}

	/// <summary>
	/// The popup passes itself, which carries juiceColorIndex, only after OnFinished has set
	/// _isFinish.
	/// </summary>
	protected override void OnClose() {
		base.OnClose();
		if (_isFinish) {
			WashPageManager.Instance.gameViewController.OnMakeJuiceDone (this);
		}
	}
}

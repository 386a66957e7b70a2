/*
 * Runs the makeup level's scene. It plays the intro story, and it zooms a shared container toward
 * the body or head while certain drag tools are held. It also runs the tween and coroutine
 * sequences that play when a tool reaches its target collider. Most of these sequences end in
 * SetToolDone, which queues a star effect, sends OnComplete to the tool and advances
 * _currentToolIndex. It then either makes the next entry of tools touchable or, once five entries
 * report Complete, tells MakeupPageManager the level is finished. Timing comes from DOTween
 * callbacks and DelayCallBack coroutines, so effects happen in order of their delays, not in order
 * of the calls.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Bone2D;
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class MakeupGameViewController : BaseView {
	[Space]
	public AudioClip bgm;

	public Animator miaAnimator;
	public Animator miaBigHeadAnimator;
	public Transform doneMiaAnim;
	[Space]
	public ParticleSystem miaAppearParticle;
	[Space]
	public Transform container;
	[Space]
	[Header("工具")]
	public Transform toolMagicBottleClick;
	public Transform toolMagicBottleDrag;
	public CollisionTriggerTool toolTweezer;

	public UIToolCompleteCheck[] tools;
	/// <summary>
	/// Index into tools of the next tool to enable; SetToolDone increments it once per finished
	/// tool and then reads tools at the new index.
	/// </summary>
	private int _currentToolIndex;
	public Level2Story story;
	public bool debugTest;
	[Space]
	public TweezerPlate plate;
	public Transform fishToManBox;
	public RectTransform imageTweezer;
	public ParticleSystem blingbling;
	public RectTransform ointmentIcons;
	public Transform ointmentParent;

    public void ShowStory(System.Action callBack) {
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		story.OnStoryEnd += () => {
			callBack();
		};
		// With debugTest set, the story is skipped and callBack runs at once, though the end
		// handler above stays subscribed.
		if (debugTest) {
			callBack();
		} else {
			story.StartStory();
		}
	}

    protected override void PreLoadComplete() {
        base.PreLoadComplete();
    }

    public void ShowOintmentToolDrag() {
		// Points the hand hint from the first tool to the Sscale1 slot of the character's
		// armature.
		MakeupPageManager.Instance.uiController.ShowHandTip(tools[0].transform.position,miaAnimator.transform.Find("slots/Sscale1").position,1.5f);
	}

	public void ShowMagicBottleToolDrag(float delay) {
		// Removing BaseTool makes the click bottle stop acting as a tool while it shrinks away;
		// the drag bottle grows in after delay seconds, and the hint to fishToManBox appears only
		// once that grow tween ends.
		Destroy(toolMagicBottleClick.GetComponent<BaseTool>());
        toolMagicBottleClick.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutBack).OnComplete(() => {
            toolMagicBottleClick.gameObject.SetActive(false);
        });
        toolMagicBottleDrag.transform.localScale = Vector3.zero;
        StartCoroutine(DelayCallBack(delay,()=> {
            toolMagicBottleDrag.gameObject.SetActive(true);
            toolMagicBottleDrag.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() => {
                MakeupPageManager.Instance.uiController.ShowHandTip(toolMagicBottleDrag.transform.position, fishToManBox.position, 1.5f);
            });
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }));
	}

	public void ZoomInBodyScales() {
		// Both zooms tween scale and local position of container together over 0.4s; ZoomOut
		// tweens them back to scale 1 and position zero.
		container.DOScale(1.5f, 0.4f).SetEase(Ease.OutQuart);
		container.DOLocalMove(new Vector3(-0.31f,2.64f,0), 0.4f).SetEase(Ease.OutQuart);
	}
	public void ZoomInHead(Action callBack = null) {
		container.DOScale(1.8f, 0.4f).SetEase(Ease.OutQuart);
		container.DOLocalMove(new Vector3(0.5f, -2.6f, 0), 0.4f).SetEase(Ease.OutQuart);
	}

	public void ZoomOut(Action callBack = null) {
		// Also resets the character animator to state "2default"; callBack runs only after the
		// position tween completes.
		miaAnimator.Play("2default");
		container.DOScale(1f, 0.4f).SetEase(Ease.OutQuart);
		container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutQuart).OnComplete(() => {
			if (callBack != null) {
				callBack();
			}
		});
		
	}

	private void ShowMagicParticle() {
		Transform magicParticlePrefab = Resources.Load<Transform> ("MagicParticle");
		Transform p = Instantiate<Transform> (magicParticlePrefab);
		p.gameObject.SetActive (true);
	}

	public void OnToolTouchBegin(CollisionTriggerTool tool) {
		// Tools are told apart by GameObject name: "TweezerTool" zooms toward the body scales,
		// "GunTool" toward the head.
		if (tool.name == "TweezerTool") {
			ZoomInBodyScales ();
		}
		if (tool.name == "GunTool") {
			ZoomInHead (null);
		}
	}

	public void OnToolTouchEnd(CollisionTriggerTool tool) {
		if (tool.name == "TweezerTool" || tool.name == "GunTool") {
			// Hover sequences disable the tool while they run, so a touch ending then does not
			// zoom out; those sequences call ZoomOut themselves.
			if (tool.enabled) {
				ZoomOut (null);
			}
		}
	}

	/// <summary>
	/// Magic bottle sequence, timed from the end of the move: bottle armature plays anim 1; at 1s
	/// the character switches to anim 3, at 2s the bottle pours at a point 3 units below the
	/// collider, at 4s the bottle is destroyed and the click bottle returns, at 6.9s (4 + 2.9) the
	/// particle plays and tools[1] is marked done, and at 7.6s the character switches to anim 2.
	/// </summary>
	public void OnHoverBody(CollisionTriggerTool tool) {
		
		tool.enabled = false;
		tool.SetDragEnable(false);
		Vector3 target = tool.currentCollider.transform.position;
		// Keeps the tool's own z so only x and y move onto the collider.
		target.z = tool.transform.position.z;
		tool.transform.DOMove(target, 0.5f).OnComplete (() => {
			Armature arm = tool.transform.GetChild (0).GetComponent<Armature> ();
			arm.animIndex = 1;
			StartCoroutine (DelayCallBack (1f,()=>{
				miaAnimator.GetComponent<Armature> ().animIndex = 3;
			}));
			StartCoroutine(DelayCallBack(7.6f,()=>{
				miaAnimator.GetComponent<Armature> ().animIndex = 2;
			}));
			AudioManager.Instance.PlaySoundEffect("Sounds/LV1/magic_tail", 1f, 2f);
			StartCoroutine (DelayCallBack (2, () => {
				tool.GetComponent<MagicBottleTool>().PourTo(tool.currentCollider.transform.position-new Vector3(0,3,0));
			}));
			StartCoroutine (DelayCallBack (4, () => {
				Destroy(tool.gameObject);

				toolMagicBottleClick.transform.localScale = Vector3.one * 0.5f;
				toolMagicBottleClick.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
				toolMagicBottleClick.gameObject.SetActive (true);
				toolMagicBottleClick.GetComponent<UITouchScale>().onTouchDown.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off);
				AudioManager.Instance.PlaySoundEffect("Vo/25");


				StartCoroutine (DelayCallBack (2.9f, () => {
					MakeupPageManager.Instance.quanpingsmallParticle.transform.position = target;
					MakeupPageManager.Instance.quanpingsmallParticle.Play();
					AudioManager.Instance.PlaySoundEffect("UI/shiny");
					SetToolDone (tools [1].gameObject);
				}));

			}));
		});
	}

	/// <summary>
	/// Tweezer sequence: a relative move by the gap between the collider and the drag trigger point
	/// places the trigger point on the scale. The pick animation then plays, the collider is
	/// removed, and the tweezer goes onto the plate. Input stays blocked from the end of the move
	/// until the plate callback runs.
	/// </summary>
	public void OnHoverScales(CollisionTriggerTool tool) {
		tool.enabled = false;
		tool.SetDragEnable(false);
		Vector3 target = tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position;
		target.z = 0;
         tool.transform.DOMove(target, 0.3f).SetRelative().OnComplete(() => {
			Armature arm = tool.transform.GetChild(0).GetComponent<Armature>();
			StartCoroutine(PlayAnimation(arm,1, ()=>{
				AudioManager.Instance.PlaySoundEffect("UI/tweezer");
				tool.RemoveCurrentCollider(()=>{
				},true);
				// The voice line plays when targetColliderCount equals 2 at this point.
				if(tool.targetColliderCount==2) {
					AudioManager.Instance.PlaySoundEffect("Vo/27");
				}
				imageTweezer.GetComponent<UnityEngine.UI.Image>().enabled = true;
				plate.Show(()=>{
					plate.AddToPlateAndHide(tool.GetComponent<RectTransform>(),()=>{
						BlockLayer.Remove(0);
						// Setting backDuring to 0 makes BackPosition snap the tool home at once;
						// 0.5s is restored afterwards for later returns.
						tool.drager.backDuring = 0;
                        // Removing before adding keeps exactly one subscription however many
                        // scales are plucked.
                        tool.drager.OnTweenOverAction -= OnTweezerTweenOverAction;
                        tool.drager.OnTweenOverAction += OnTweezerTweenOverAction;
						tool.drager.BackPosition();
						tool.drager.backDuring = 0.5f;
						AudioManager.Instance.PlaySoundEffect("UI/shiny");
                        tool.enabled=true;
						StartCoroutine(PlayAnimation(arm,0));
						ZoomOut();
						imageTweezer.GetComponent<UnityEngine.UI.Image>().enabled = false;
					});
				});
			}));
			BlockLayer.Show("BlockLayer2");
		});
	}

    /// <summary>
    /// Runs when the tweezer's return tween ends: it re-enables the tool, and once no target
    /// colliders remain it marks the tool done and locks it.
    /// </summary>
    private void OnTweezerTweenOverAction(UGUIDrag drager) {
        CollisionTriggerTool t = drager.GetComponent<CollisionTriggerTool>();
        t.enabled = true;
        t.SetDragEnable(true);
        if(t.targetColliderCount==0) {
            SetToolDone(t.gameObject);
            t.enabled = false;
            t.SetDragEnable(false);
        }
    }

    /// <summary>
    /// Sets the animation index, waits to the end of the frame so the animator reports the new
    /// clip, then waits that clip's length on layer 0; a 1.2s clip gives a callback about 1.2s
    /// later.
    /// </summary>
    private IEnumerator PlayAnimation(Armature armature,int index,Action callBack = null) {
		armature.animIndex = index;
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(armature.animator.GetCurrentAnimatorClipInfo(0)[0].clip.length);
		if (callBack != null) {
			callBack();
		}
	}

	/// <summary>
	/// Runs repeatedly while hovering; each call lowers the slot alpha by 0.01, so from 1.0 about
	/// 61 calls bring it below 0.4 and clear that scale.
	/// </summary>
	public void OnHoverFaceScale(CollisionTriggerTool tool) {
		tool.currentCollider.transform.parent.GetComponent<Slot>().color.a -= 0.01f;
		if (tool.currentCollider.transform.parent.GetComponent<Slot>().color.a < 0.4f) {
			Destroy (tool.currentCollider.gameObject);
			// Destroy takes effect at the end of the frame, so the collider's position can still
			// be read here.
			blingbling.transform.position = tool.currentCollider.transform.position;
			blingbling.Play ();
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
			tool.RemoveCurrentCollider(()=>{
				AudioManager.Instance.PlaySoundEffect("Vo/28");
				StartCoroutine(DelayCallBack(0.8f,()=>{
					tool.SetDragEnable(false);	
					AudioManager.Instance.PlaySoundEffect("UI/shiny");
					tool.drager.BackPosition();
					// The tool is marked done when its return tween finishes.
					tool.drager.OnTweenOverAction += (obj) => {
						SetToolDone(tool.gameObject);
					};
				}));
			},true);
		}
	}

	public void GunStart() {
		// Drives the armature under tools[3]: anim 1 while firing, and GunEnd sets it back to 0.
		tools[3].GetComponentInChildren<Armature>().animIndex = 1;
	}
	public void GunEnd() {
		tools[3].GetComponentInChildren<Armature>().animIndex = 0;
	}

	public void OnHover1(CollisionTriggerTool tool) {
		// Locks dragging and opens the second bar with ointmentIcons; ChangeOintment then sets the
		// slot's displayIndex to whatever GetIndexInParent returns for the chosen icon.
		tool.SetDragEnable(false);
		MakeupPageManager.Instance.uiController.ShowSecondBar(ointmentIcons);
	}

	public void ChangeOintment(GameObject go) {
		ointmentParent.GetComponent<Slot>().displayIndex = DisplayGameObjects.GetIndexInParent(go);
	}

	/// <summary>
	/// Cleaner sequence: blocks input, removes the target's Arrow and plays armature anim 2, then
	/// anim 3 after 1s. It fades the target sprite to clear over 3.5s, then removes the collider,
	/// sends the tool back and lifts the block.
	/// </summary>
	public void OnCleanerConfirmed() {
		BlockLayer.Show("BlockLayer2");
		CollisionTriggerTool tool = tools[0].GetComponent<CollisionTriggerTool>();
		Transform currentTarget = tool.currentCollider.transform;
		SpriteRenderer sprR = tool.currentCollider.GetComponent<SpriteRenderer> ();
		Destroy (currentTarget.parent.Find ("Arrow").gameObject);
		tool.GetComponentInChildren<Armature>().animIndex = 2;
		StartCoroutine(DelayCallBack(1,()=>{
			tool.GetComponentInChildren<Armature>().animIndex = 3;
		}));
		AudioManager.Instance.PlaySoundEffect("Sounds/LV2/squeezecream");
		DOTween.To (() => {
			return sprR.color;
		}, c =>{
			sprR.color = c;
		} , Color.clear, 3.5f).OnComplete (() => {
			tool.RemoveCurrentCollider(()=>{
				Action<UGUIDrag> onBack = null;
				onBack = (obj) => {
					// Marks the tool done on its first return only.
					tool.drager.OnTweenOverAction -= onBack;
					SetToolDone(tool.gameObject);
					// Finishing the cleaner also re-enables UITouchScale on tools[1].
					tools [1].transform.GetComponent<UITouchScale> ().enabled = true;
				};
				tool.drager.OnTweenOverAction += onBack;
			},true);
			tool.SetDragEnable(true);	
			tool.drager.BackPosition();
			MakeupPageManager.Instance.quanpingsmallParticle.transform.position = currentTarget.position;
			MakeupPageManager.Instance.quanpingsmallParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
			BlockLayer.Remove(0);
		});
	}

	/// <summary>
	/// The tool spins one full turn, shrinks to zero and jumps onto the collider in 0.7s. It then
	/// snaps home instantly, and both shoe slots switch to displayIndex 0.
	/// </summary>
	public void OnClothHoverBody(CollisionTriggerTool tool) {
		tool.SetDragEnable(false);
		tool.enabled=false;
		Vector3 target = tool.currentCollider.transform.position;
		tool.transform.DORotate(new Vector3(0, 0, 360), 0.7f).SetRelative();
		tool.transform.DOScale(Vector3.zero, 0.7f);
		tool.transform.DOJump(target, 1,1,0.7f).OnComplete (()=> {
			tool.drager.backDuring = 0;
			tool.drager.BackPosition();
			tool.drager.backDuring = 0.5f;
			miaAnimator.transform.Find("slots/MshoesL").GetComponent<Slot>().displayIndex = 0;
			miaAnimator.transform.Find("slots/MshoesR").GetComponent<Slot>().displayIndex = 0;
			AudioManager.Instance.PlaySoundEffect("Vo/shoes");
			
			MakeupPageManager.Instance.quanpingsmallParticle.transform.position = tool.transform.position;
			MakeupPageManager.Instance.quanpingsmallParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
			SetToolDone(tool.gameObject);
		});
	}



	/// <summary>
	/// Each call adds a handler that locks dragging on later returns and makes the tool's Image a
	/// raycast target. After 1.5s a star flies to the tool, and after 1.8s the tool gets OnComplete
	/// and the index advances.
	/// </summary>
	private void SetToolDone(GameObject t) {
		CollisionTriggerTool triggerTool = t.GetComponent<CollisionTriggerTool> ();
		if (triggerTool) {
			triggerTool.drager.OnTweenOverAction += (obj) => {
				triggerTool.SetDragEnable(false);
			};
		}
		UnityEngine.UI.Image image = t.GetComponent<UnityEngine.UI.Image> ();
		if (image) {
			image.raycastTarget = true;
		}
		StartCoroutine (DelayCallBack (1.5f, () => {
			AudioManager.Instance.PlaySoundEffect("UI/tool_done");
			Transform StarAnimPrefab = Resources.Load<Transform> ("StarAnimImage");
			Transform StarAnimImage = Instantiate<Transform> (StarAnimPrefab);
			StarAnimImage.DOMove (t.transform.position + new Vector3 (0.2f, 0, 0), 0.5f).SetDelay(0.5f).OnComplete (() => {
				Destroy (StarAnimImage.gameObject);
			});
		}));

		MakeupPageManager.Instance.quanpingParticle.Play();
		StartCoroutine (DelayCallBack (1.8f, () => {
			t.SendMessage("OnComplete");
			_currentToolIndex++;
			int completeNum=0;
			foreach(UIToolCompleteCheck check in tools)
			{
				if(check.Complete)
				{
					completeNum++;
				}
			}
			// The level ends when five entries report Complete; otherwise, for example after the
			// third done tool starting from index 0, tools[3] becomes touchable.
			if(completeNum==5)
			{
				OnGameDone();
			}else
			{
				UIToolCompleteCheck uiTool = tools[_currentToolIndex];
				uiTool.SetTouchEnable(true);
			}
		}));
	}
	public void OnGameDone() {
		MakeupPageManager.Instance.SetLevelComplete ();
	}

	/// <summary>
	/// Waits delay seconds of scaled game time, then runs callBack if it is not null.
	/// </summary>
	IEnumerator DelayCallBack(float delay,Action callBack) {
		yield return new WaitForSeconds (delay);
		if (callBack != null) {
			callBack ();
		}
	}
}

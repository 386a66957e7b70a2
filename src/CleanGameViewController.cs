/*
 * Drives the level's cleaning scene: it plays the intro story, zooms the container, and reacts to
 * hover callbacks from each CollisionTriggerTool with tweens, Armature animation indices, sounds
 * and particles. Tool flows end in SetToolDone, which after short delays sends OnComplete to the
 * tool, counts the completed entries of tools, and either unlocks the next tool by index or, at
 * five, runs the finish story. The finish story chains into the message view and then
 * CleanPageManager.SetLevelComplete. BlockLayer.Show and BlockLayer.Remove bracket several timed
 * sequences so input stays blocked while they run. CleanPageManager.Instance supplies the shared
 * particles and the UI controller.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Bone2D;
using System;

public class CleanGameViewController : BaseView
{
    [Space]
    public Bone2D.Armature mainArmature;
    [Space]
    public Bone2D.Armature mainArmature2;
    public TweezerPlate plate;
    public Level3FinishStory finishStory;
    public MessageView messageView;
    [Space]
    public Transform container;
    [Space]
    public UIToolCompleteCheck[] tools;
    public Level3Story story;
    public RectTransform tool1Shower;
    public RectTransform imageTweezer;
    public RectTransform ointmentIcons;
    public Transform ointmentParent;

    /// <summary>
    /// The handler is added after StartStory and is not removed here, so each call stacks one more
    /// callback on OnStoryEnd.
    /// </summary>
    public void ShowStory(System.Action callBack)
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        story.StartStory();
        story.OnStoryEnd += () =>
        {
            callBack();
        };
    }

    private void ShowMainArmature()
    {
        mainArmature.gameObject.SetActive(true);
        // SetRelative makes -7.68 an offset from the current local x, so two calls would move the
        // armature 15.36 units in total.
        mainArmature.transform.DOLocalMoveX(-7.68f, 0.5f).SetRelative();
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();


    }

    /// <summary>
    /// The scale and move tweens share the 0.4 s duration and the OutBack ease, so the container
    /// overshoots slightly and settles as one motion; ZoomOut returns it to scale 1 at the origin.
    /// </summary>
    public void ZoomInBodyScales()
    {
        container.DOScale(1.5f, 0.4f).SetEase(Ease.OutBack);
        container.DOLocalMove(new Vector3(-0.31f, 2.64f, 0), 0.4f).SetEase(Ease.OutBack);
    }

    public void ZoomInHead(System.Action callBack = null)
    {
        container.DOScale(1.8f, 0.4f).SetEase(Ease.OutBack);
        // Only the move tween carries the callback. Because both tweens last 0.4 s, the callback
        // fires when the whole zoom has finished.
        container.DOLocalMove(new Vector3(-0.5f, -2.6f, 0), 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            if(callBack != null)
            {
                callBack.Invoke();
            }
        });
    }

    public void ZoomOut(System.Action callBack = null)
    {
        container.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
        container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutBack).OnComplete(()=>
        {
            if (callBack != null)
            {
                callBack.Invoke();
            }
        });
    }

    private void ShowMagicParticle()
    {
        // The prefab is loaded from Resources on every call, and the instance is neither parented
        // nor destroyed here.
        Transform MagicParticlePrefab = Resources.Load<Transform>("MagicParticle");
        Transform MagicParticle = Instantiate(MagicParticlePrefab);
        MagicParticle.gameObject.SetActive(true);
    }

    public void OnToolTouchBegin(CollisionTriggerTool tool)
    {
        
    }
    public void OnToolTouchEnd(CollisionTriggerTool tool)
    {
        
    }

    /// <summary>
    /// Input stays blocked for about seven seconds: the mask animation runs for six, then the tool
    /// drags back, and one second later it is marked done and the block is removed.
    /// </summary>
    public void OnTool1Hover(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        tool.SetDragEnable(false);
        tool.transform.DOLocalMove(tool.currentCollider.transform.position + new Vector3(40,40,0), 0.4f);
        tool.GetComponentInChildren<Armature>().animIndex = 0;
        mainArmature.animIndex = 0;

        AudioManager.Instance.PlaySoundEffect("Sounds/LV3/omask");
        AudioManager.Instance.PlaySoundEffect("Sounds/LV3/omask",1.0f,1.5f);
        AudioManager.Instance.PlaySoundEffect("Sounds/LV3/omask",1.0f,3f);
        AudioManager.Instance.PlaySoundEffect("Sounds/LV3/omask",1.0f,4.5f);

        StartCoroutine(DelayCallBack(6,() => {
            mainArmature.animIndex = 1;
            tool.drager.BackPosition();
            StartCoroutine(DelayCallBack(1, () => {
                SetToolDone(tool.gameObject);
                BlockLayer.Remove();
            }));
        }));
    }

    /// <summary>
    /// tool1Shower starts at scale zero but is activated at once. It only grows to full size after
    /// the soap tool has tweened back; then a hand tip points at it and the soap tool is hidden.
    /// </summary>
    public void OnSoapToolComplete()
    {
        CollisionTriggerTool tool = tools[1].GetComponent<CollisionTriggerTool>();
        tool.SetDragEnable(false);
        tool.drager.BackPosition();
        tool.drager.OnTweenOverAction += (UGUIDrag obj) =>
        {
            tool1Shower.transform.DOScale(Vector3.one, 0.5f).OnComplete(()=>
            {
                CleanPageManager.Instance.uiController.ShowHandTip(tool1Shower.transform.position, Vector3.zero, 3);
            });
            tool.gameObject.SetActive(false);
        };
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        tool1Shower.transform.localScale = Vector3.zero;
        tool1Shower.gameObject.SetActive(true);
    }

    public void OnTool1ShowerHover(CollisionTriggerTool tool)
    {
        // Each hover lowers the slot's alpha by 0.04. From an opaque alpha of 1, roughly twenty
        // hovers reach 0.2 or less, which snaps alpha to 0 and removes the collider.
        Transform t = tool.currentCollider.transform;
        Bone2D.Slot slot = tool.currentCollider.transform.GetComponent<Bone2D.Slot>();
        Color c = slot.color;
        c.a -= 0.04f;
        if (c.a <= 0.2f)
        {
            c.a = 0;
            // Once the collider is removed, the foam is cleared and the tool drags back. On
            // arrival, tools[1] is activated with touch off and passed to SetToolDone, and this
            // tool hides.
            tool.RemoveCurrentCollider(() => {
                tool.GetComponent<FoamCleanTool>().RemoveAllFoam();
                tool.drager.BackPosition();
                tool.drager.OnTweenOverAction += (obj) => {
                    var tweezer = tools[1].gameObject;
                    tweezer.SetActive(true);
                    tool.StopSounds();
                    tweezer.GetComponent<UIToolCompleteCheck>().SetTouchEnable(false);
                    SetToolDone(tweezer);
                    tool.gameObject.SetActive(false);
                };
            }, true);


            CleanPageManager.Instance.quanpingsmallParticle.transform.position = t.position;
            CleanPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }

        // The value is written back on every call, including the final zero alpha, because Color
        // is a struct and c is only a copy.
        slot.color = c;
    }

    public void OnTool3Hover(CollisionTriggerTool tool)
    {
        // userData works as a lock: while it is "processing", further hovers are ignored until
        // both 0.2 s wobble rotations have finished.
        Transform currentTarget = tool.currentCollider.transform.GetChild(0);
        HandleTarget3 ht = currentTarget.parent.GetComponent<HandleTarget3>();
        if(ht.userData != "processing")
        {
            ht.userData = "processing";
            // userInteger counts the wobbles started. After hovers one to three the lock is
            // cleared; the fourth keeps it set, so the target jumps off, spins and shrinks, and
            // its collider is removed.
            ht.userInteger++;
            currentTarget.DORotate(new Vector3(0, 0, -20f), 0.2f, RotateMode.Fast).SetRelative().OnComplete(() => {
                AudioManager.Instance.PlaySoundEffect("Sounds/LV4/plier");
                currentTarget.DORotate(new Vector3(0, 0, 20f), 0.2f, RotateMode.Fast).SetRelative().OnComplete(() => {
                    if(ht.userInteger == 4)
                    {
                        currentTarget.DOJump(new Vector3(0, -2, 0), 1.2f, 1, 0.7f).SetRelative();
                        currentTarget.DORotate(new Vector3(0, 0, 360), 0.5f, RotateMode.Fast).SetRelative();
                        currentTarget.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(0.2f).OnComplete(() => {
                        });
                        tool.RemoveTargetCollider(ht.col, () =>
                        {
                            tool.SetDragEnable(false);
                            tool.drager.BackPosition();
                            tool.drager.OnTweenOverAction += (obj) =>
                            {
                                AudioManager.Instance.PlaySoundEffect("Vo/f_great");
                                SetToolDone(tool.gameObject);
                            };
                        }, false);
                    }
                    else
                    {
                        // Clearing the lock lets the next hover start another wobble.
                        ht.userData = string.Empty;
                    }
                });
            });
        }
    }

    public void OnTool4Hover(CollisionTriggerTool tool)
    {
        // Disabling the component and dragging first stops further hover callbacks while the tool
        // moves in.
        tool.enabled = false;
        tool.SetDragEnable(false);
        // The delta moves the tool so that its trigger point lands on the collider, shifted 0.3
        // units right, with z held flat. SetRelative applies it as an offset.
        Vector3 targetPos = tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position;
        targetPos.z = 0;
        targetPos.x += 0.3f;
        tool.transform.DOMove(targetPos, 0.3f).SetRelative().OnComplete(()=>{
            Armature arm = tool.transform.GetChild(0).GetComponent<Armature>();
            StartCoroutine(PlayAnimation(arm,1,()=>{
                // This runs only after the clip for animation index 1 has played for its full
                // length.
                tool.currentCollider.transform.parent.GetComponent<Bone2D.Slot>().displayIndex = -1;
                AudioManager.Instance.PlaySoundEffect("UI/tweezer");
                tool.RemoveCurrentCollider(()=>{}, true);
                if (tool.targetColliderCount < 2)
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/good_f");
                }
                imageTweezer.gameObject.SetActive(true);
                plate.Show(()=> {
                    plate.AddToPlateAndHide(tool.GetComponent<RectTransform>(),()=>{
                        BlockLayer.Remove();

                        // backDuring is set to 0 around this BackPosition and restored to 0.5
                        // afterwards, so only this return is affected. Removing the handler before
                        // adding it keeps a single subscription however many pieces are picked.
                        tool.drager.backDuring = 0;
                        tool.drager.OnTweenOverAction -= OnTweezerTweenOverAction;
                        tool.drager.OnTweenOverAction += OnTweezerTweenOverAction;
                        tool.drager.BackPosition();
                        tool.drager.backDuring = 0.5f;

                        tool.enabled = true;
                        StartCoroutine(PlayAnimation(arm, 0));
                    });
                });
            }));
            // This runs right after the coroutine starts, so input is blocked for the whole pick
            // and plate sequence; BlockLayer.Remove in the plate callback releases it.
            BlockLayer.Show("BlockLayer2");
        });

    }

    /// <summary>
    /// Re-enables the tweezer after each return. When no target colliders remain, it is marked done
    /// and disabled again, so the last return finishes the tool.
    /// </summary>
    private void OnTweezerTweenOverAction(UGUIDrag drager)
    {
        CollisionTriggerTool tool = drager.GetComponent<CollisionTriggerTool>();
        tool.enabled = true;
        tool.SetDragEnable(true);
        if (tool.targetColliderCount == 0)
        {
            SetToolDone(tool.gameObject);
            tool.enabled = false;
            tool.SetDragEnable(false);
        }
    }

    private IEnumerator PlayAnimation(Bone2D.Armature armature,int index,Action callBack = null)
    {
        armature.animIndex = index;
        // Waiting until the end of the frame lets the animator switch to the new index before its
        // current clip length is read. Layer 0 must have a clip playing, or the [0] index throws.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(armature.animator.GetCurrentAnimatorClipInfo(0)[0].clip.length);
        if(callBack != null)
        {
            callBack.Invoke();
        }
    }

    public void OnTool5Hover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        // Only disables dragging and opens the second bar with ointmentIcons; nothing here
        // completes the tool.
        CleanPageManager.Instance.uiController.ShowSecondBar(ointmentIcons);

    }

    public void ChangeOintment(GameObject go)
    {

        // The chosen icon's index among its siblings, as DisplayGameObjects.GetIndexInParent
        // reports it, selects the ointment slot's display, so icon order has to match the slot's
        // display order.
        ointmentParent.GetComponent<Bone2D.Slot>().displayIndex = DisplayGameObjects.GetIndexInParent(go);
    }

    public void OnCleanerConfirmed()
    {
        // Uses tools[4] and its current collider, so that tool must still be over a target when
        // this runs.
        CollisionTriggerTool tool = tools[4].GetComponent<CollisionTriggerTool>();
        Transform currentTarget = tool.currentCollider.transform;
        Bone2D.Slot slot = tool.currentCollider.transform.parent.GetComponent<Bone2D.Slot>();
        // Animation index 2 plays for one second, then index 3 follows while the slot fades.
        tool.GetComponentInChildren<Armature>().animIndex = 2f;
        StartCoroutine(DelayCallBack(1, () => {
            tool.GetComponentInChildren<Armature>().animIndex = 3;
        }));
        AudioManager.Instance.PlaySoundEffect("Sounds/LV2/squeezecream");
        AudioManager.Instance.PlaySoundEffect("Sounds/LV3/cream", 1.0f, 1.3f);
        // The slot's colour fades to transparent over 3.5 s. Only after that is the collider
        // removed, the tool sent back and marked done on arrival, and BlockLayer.Remove called.
        DOTween.To(()=>slot.color, (c)=>slot.color = c, Color.clear, 3.5f).OnComplete(() =>
        {
            tool.RemoveCurrentCollider(() =>
            {
                tool.drager.OnTweenOverAction += (obj) => {
                    SetToolDone(tool.gameObject);
                };
            }, true);
            tool.SetDragEnable(true);
            tool.drager.BackPosition();

            CleanPageManager.Instance.quanpingsmallParticle.transform.position = currentTarget.position;
            CleanPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            BlockLayer.Remove();
        });
    }

    public void Test()
    {
        StartCoroutine(StartFinishStory());
    }

    /// <summary>
    /// Drag and raycasts are switched off at once so the tool can't be used during the 1.8 s
    /// celebration. At 1.5 s a star flies to the tool and is destroyed after its delayed 0.5 s
    /// move.
    /// </summary>
    private void SetToolDone(GameObject t)
    {
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        var toolComp = t.GetComponent<CollisionTriggerTool>();
        if(toolComp)
        {
            toolComp.SetDragEnable(false);
        }
        var image = t.GetComponent<UnityEngine.UI.Image>();
        if(image)
        {
            image.raycastTarget = false;
        }
        StartCoroutine(DelayCallBack(1.5f, () =>{
            AudioManager.Instance.PlaySoundEffect("UI/tool_done");
            Transform StarAnimPrefab = Resources.Load<Transform>("StarAnimImage");
            Transform StarAnimImage = Instantiate(StarAnimPrefab);
            StarAnimImage.DOMove(t.transform.position + new Vector3(0.2f,0,0), 0.5f).SetDelay(0.5f).OnComplete(() => {
                Destroy(StarAnimImage.gameObject);
            });
        }));
        CleanPageManager.Instance.quanpingParticle.Play();
        StartCoroutine(DelayCallBack(1.8f, () =>
        {
            // SendMessage without options requires some component on t to have an OnComplete
            // method; otherwise Unity logs an error.
            t.SendMessage("OnComplete");
            if(image)
            {
                image.raycastTarget = true;
            }
            // Completion is recounted over all tools each time, so the count reflects every tool's
            // Complete flag as it stands now.
            int completeCount = 0;
            foreach(var tool in tools)
            {
                if(tool.Complete)
                {
                    completeCount++;
                }
            }
            if(completeCount == 5)
            {
                StartCoroutine(StartFinishStory());
            }else
            {
                // completeCount doubles as the next index, which relies on tools finishing in
                // array order. For example, after two completions tools[2] is unlocked for touch.
                UIToolCompleteCheck tool = tools[completeCount];
                tool.SetTouchEnable(true);
            }
        }));
    }

    private IEnumerator StartFinishStory()
    {
        // The one-second pause lets the last tool's effects play before the first bar hides. The
        // story's end leads to the message view and then to OnGameDone.
        yield return new WaitForSeconds(1f);
        CleanPageManager.Instance.uiController.HideFirstBar();
        finishStory.gameObject.SetActive(true);
        finishStory.StartStory();
        finishStory.OnStoryEnd += OnMessageView;
    }

    public void OnMessageView()
    {
        messageView.gameObject.SetActive(true);
        messageView.StartMessage();
        // The listener is added after StartMessage and is not removed here.
        messageView.OnMessageFinished.AddListener(()=>{
            OnGameDone();
        });
    }

    public void OnGameDone()
    {
        CleanPageManager.Instance.SetLevelComplete();
    }

    private IEnumerator DelayCallBack(float delay, System.Action callBack)
    {
        // A null callback is allowed; in that case only the delay runs.
        yield return new WaitForSeconds(delay);
        if(callBack != null)
        {
            callBack();
        }
    }
}

/*
 * Runs a tool-by-tool mini-game that starts after a short story. Its public methods are the
 * callbacks for tool hovers and popups. Tools one and five finish through a popup's OnFinished
 * event. Tool two runs a bag-and-trash sequence counted by tashObjNum, tool three fades four spots
 * counted by waterNum, and tool four finishes when Over4 is called. Each path ends in SetToolDone,
 * which after its delays enables the next tool by array index and, once five tools report
 * Complete, asks ClassPageManager to finish the level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class ClassGameViewController : BaseView
{
    [Space]
    public AudioClip bgm;
    /// <summary>
    /// Started by ShowStory; its OnStoryEnd event resumes the flow.
    /// </summary>
    public Level5Story story;
    [Space]
    public UIToolCompleteCheck[] tools;
    public ParticleSystem levelDone;
    /// <summary>
    /// Looping hand hint that moves from tashObj to upPOs after tool two's animation; OnGarbagebag
    /// kills it.
    /// </summary>
    public RectTransform handUI;
    public Transform tashObj;
    public Transform upPOs;
    /// <summary>
    /// Number of trash items thrown by OnOtherTrash; the fourth throw ends tool two's step.
    /// </summary>
    int tashObjNum=0;
    /// <summary>
    /// Holds the trash items; OnGarbagebag skips child 0 when enabling them, but the finish hides
    /// every child.
    /// </summary>
    public Transform toolTrashObjGo;
    /// <summary>
    /// Number of spots fully faded by tool three; at four the tool is done.
    /// </summary>
    int waterNum = 0;
    void Start()
    {
    }

    #region Story

    /// <summary>
    /// Waits 0.1 s, then starts the story and subscribes to its end; callBack runs before
    /// OnStoryEnd. ClassPageManager passes a callback that slides in the UI bars.
    /// </summary>
    public void ShowStory(Action callBack)
    {
        StartCoroutine(DelayCallBack(0.1f, () =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
            story.StartStory();
            story.OnStoryEnd += () =>
            {
                callBack();
                OnStoryEnd();
            };
        }));

    }

    void OnStoryEnd()
    {
    }

    #endregion

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }
    #region 载入工具动画完事交互逻辑回调

    /// <summary>
    /// Tool one opens the class popup at the tool. When the popup finishes, the small particle
    /// plays at world origin and the tool is marked done.
    /// </summary>
    public void OnTool1HoverTarget(CollisionTriggerTool tool)
    {
        JigsawSecondPopController popup = ClassPageManager.Instance.uiController.ShowClassPopup(tool.transform);
        popup.OnFinished += () =>
        {
            AudioManager.Instance.PlaySoundEffect("Vo/69");
            ClassPageManager.Instance.quanpingsmallParticle.transform.position = Vector3.zero;
            ClassPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            SetToolDone(tool.gameObject);
        };
        AudioManager.Instance.PlaySoundEffect("Vo/87");
    }

    /// <summary>
    /// Tool two, first stage: hides the first drag tip, glides the tool to 1 unit below the hit
    /// collider over 1 s, and freezes dragging before the timed animation.
    /// </summary>
    public void OnTool2HoverTarget(CollisionTriggerTool tool)
    {
        tool.GetComponent<CollisionTriggerTool>().draggingTips[0].gameObject.SetActive(false);
        tool.transform.DOMove(tool.currentCollider.transform.position + new Vector3(0, -1, 0), 1f);
        tool.GetComponent<UGUIDrag>().enabled = false;
        StartCoroutine("OnTool2HoverIE", tool);
    }

    /// <summary>
    /// Waits for the 1 s glide plus 0.2 s, switches the armature to animation 1, then 1.33 s later
    /// starts the hand hint loop.
    /// </summary>
    IEnumerator OnTool2HoverIE(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(1.2f);
        tool.GetComponentInChildren<Bone2D.Armature>().animIndex = 1;
        yield return new WaitForSeconds(1.33f);
        handUI.gameObject.SetActive(true);
        handUI.DOKill();
        handUI.transform.position = tashObj.transform.position;
        var toPos = upPOs.transform.position;
        // SetLoops(-1) repeats without end, and only the DOKill in OnGarbagebag stops it.
        handUI.DOMove(toPos, 1f).SetLoops(-1);
        StopCoroutine("OnTool2HoverIE");
    }

    /// <summary>
    /// Bag dropped: removes the hint, then spins, shrinks and hops the bag to 0.3 above its
    /// collider in 0.5 s, hiding it at 0.3 s. The trash items unlock only when the hop completes.
    /// </summary>
    public void OnGarbagebag(CollisionTriggerTool tool)
    {
        handUI.DOKill();
        handUI.gameObject.SetActive(false);
        tool.GetComponent<UGUIDrag>().enabled = false;
        var pos = tool.currentCollider.transform.position + new Vector3(0, 0.3f, 0);
        AudioManager.Instance.PlaySoundEffect("Vo/good_f", 1f, 0.5f);
        StartCoroutine(DelayCallBack(0.3f, () =>
        {
            tool.gameObject.SetActive(false);
        }));
        tool.transform.DORotate(new Vector3(0, 0, -250), 0.5f);
        tool.transform.DOScale(new Vector3(0.1f, 0.1f, 1), 0.5f);
        tool.transform.DOJump(pos, 1, 1, 0.5f).OnComplete(() =>
        {
            // Starts at 1, so child 0 of toolTrashObjGo is neither shown nor made clickable here.
            for (int a = 1; a < toolTrashObjGo.childCount; a++)
            {
                toolTrashObjGo.GetChild(a).GetChild(0).gameObject.SetActive(true);
                toolTrashObjGo.GetChild(a).GetComponent<Image>().raycastTarget = true;
            }
        });
    }

    /// <summary>
    /// Each trash item: freezes its drag and plays praise. It spins for 0.5 s, then hops and
    /// shrinks to 0.01 over another 0.5 s. The throw is counted before the coroutine reads the
    /// count.
    /// </summary>
    public void OnOtherTrash(CollisionTriggerTool tool)
    {
        tool.GetComponent<UGUIDrag>().enabled = false;
        var pos = tool.currentCollider.transform.position + new Vector3(0, 0.3f, 0);
        AudioManager.Instance.PlaySoundEffect("Vo/great_m", 1f, 0.5f);
        GamePageManager.gamePageInstance.SetSounds("Vo/f_perfect", "Vo/f_good", "Vo/f_great");
        GamePageManager.gamePageInstance.PlayRandomSound();
      
        tool.transform.DORotate(new Vector3(0, 0, -250), 0.5f).OnComplete(()=>{
            AudioManager.Instance.PlaySoundEffect("UI/fly");
            tool.transform.DOJump(pos, 1, 1, 0.5f);
            tool.transform.DOScale(new Vector3(0.01f, 0.01f, 1), 0.5f);
        });
        tashObjNum++;
        // The coroutine's 0.7 s wait hides the item 0.2 s into its 0.5 s hop.
        StartCoroutine("OnOtherTrashIE",tool);
    }

    IEnumerator OnOtherTrashIE(CollisionTriggerTool tool)
    {
        // The count at this item's throw, so only the fourth item's wait runs the finish.
        int thrown = tashObjNum;
        yield return new WaitForSeconds(0.7f);
        tool.gameObject.SetActive(false);
        // On the fourth item the coroutine hides all trash and resets tool two's armature to
        // animation 0. It then sends the tool back and, 2.5 s after the hide, marks it done and
        // makes tool three touchable.
        if(thrown==4){
            for (int a = 0; a < toolTrashObjGo.childCount; a++)
            {
                toolTrashObjGo.GetChild(a).gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(0.5f);
            tools[1].transform.GetChild(0).GetComponent<Bone2D.Armature>().animIndex = 0;
            yield return new WaitForSeconds(0.5f);
            tools[1].GetComponent<CollisionTriggerTool>().drager.BackPosition();
            yield return new WaitForSeconds(1.5f);
            SetToolDone(tools[1].gameObject);
            tools[2].touchEnable = true;
        }
    }

    /// <summary>
    /// Tool three, called per hover. Each call lowers the hit spot's slot alpha by 0.008 and pulses
    /// its first child's scale. A spot starting at alpha 1 vanishes on the 109th call, since 1 −
    /// 109 × 0.008 = 0.128 ≤ 0.13.
    /// </summary>
    public void OnTool3Hover(CollisionTriggerTool tool)
    {
        tool.currentCollider.transform.GetComponent<Bone2D.Slot>().color.a = tool.currentCollider.transform.GetComponent<Bone2D.Slot>().color.a -0.008f;
        // SetRelative applies to this first tween, so 0.05 is added to the current scale over 0.2
        // s; the completion tween then sets the scale back to 1 over 0.1 s.
        tool.currentCollider.transform.GetChild(0).transform.DOScale(Vector3.one * 0.05f, 0.2f).OnComplete(()=>{
            tool.currentCollider.transform.GetChild(0).transform.DOScale(Vector3.one, 0.1f);
        }).SetRelative();

        if(tool.currentCollider.GetComponent<Bone2D.Slot>().color.a <=0.13f){
            tool.currentCollider.gameObject.SetActive(false);
            waterNum++;
            ClassPageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
            ClassPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
        // Four hidden spots finish the tool: it returns to its place, is marked done and stops
        // taking touch.
        if (waterNum == 4)
        {
            tool.drager.BackPosition();     
            SetToolDone(tool.gameObject);
            tool.GetComponent<UIToolCompleteCheck>().touchEnable = false;
        }
    }

    /// <summary>
    /// Tool four only opens the popup; its step finishes when Over4 is called.
    /// </summary>
    public void Open4(CollisionTriggerTool tool)
    {
        ClassPageManager.Instance.uiController.ShowClearnPopup(tool.transform);
    }

    /// <summary>
    /// Marks tools[3] done after 1 s.
    /// </summary>
    public void Over4()
    {
        StartCoroutine(DelayCallBack(1f, () =>
        {
            SetToolDone(tools[3].gameObject);
        }));

    }

    /// <summary>
    /// Same as tool one, but with the DNA popup and no voice line.
    /// </summary>
    public void OnTool5HoverTarget(CollisionTriggerTool tool)
    {
        JigsawSecondPopController popup = ClassPageManager.Instance.uiController.ShowDNAPopup(tool.transform);
        popup.OnFinished += () =>
        {
            ClassPageManager.Instance.quanpingsmallParticle.transform.position = Vector3.zero;
            ClassPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            SetToolDone(tool.gameObject);
        };
    }
    #endregion

    /// <summary>
    /// Shared finish for every tool. It plays a sound and the full-screen particle at once, hooks
    /// the drag's tween-over event to disable dragging, and makes the image clickable. At 1.5 s a
    /// star flies to the tool; at 1.8 s the tool gets OnComplete and the next step is chosen.
    /// </summary>
    void SetToolDone(GameObject t)
    {
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        CollisionTriggerTool triggerTool = t.GetComponent<CollisionTriggerTool>();
        if (triggerTool)
        {
            triggerTool.drager.OnTweenOverAction += (UGUIDrag obj) => {
                triggerTool.SetDragEnable(false);
            };
        }
        Image img = t.GetComponent<Image>();
        if (img)
        {
            img.raycastTarget = true;
        }


        StartCoroutine(DelayCallBack(1.5f,()=>
        {
            AudioManager.Instance.PlaySoundEffect("UI/tool_done");
            Transform StarAnimPrefab = Resources.Load<Transform>("StarAnimImage");
            Transform StarAnimImage = Instantiate(StarAnimPrefab);
            // The star starts 0.5 s after spawning, reaches 0.2 right of the tool in 0.5 s, and is
            // then destroyed.
            StarAnimImage.DOMove(t.transform.position+ new Vector3(0.2f,0,0), 0.5f).SetDelay(0.5f).OnComplete(()=> {
                Destroy(StarAnimImage.gameObject);
            });
        }));
        ClassPageManager.Instance.quanpingParticle.Play();

        StartCoroutine(DelayCallBack(1.8f, () =>
        {
            //完成  
            t.SendMessage("OnComplete");
            // Counting runs after the OnComplete message. For example, with tools 0 and 1
            // complete, doneCount is 2 and tools[2] becomes touchable; a count of five finishes
            // the level.
            int doneCount = 0;
            foreach(var tool in tools)
            {
                if(tool.Complete)
                {
                    doneCount++;
                }
            }
            if(doneCount==5)
            {
                StartCoroutine(ShowFinishDialog());
            }
            else
            {
                UIToolCompleteCheck tool = tools[doneCount];
                tool.SetTouchEnable(true);
            }
        }));
    }

    /// <summary>
    /// Loads the MagicParticle prefab from Resources and shows a new instance, which is not
    /// destroyed here.
    /// </summary>
    void ShowMagicParticle()
    {
        Transform MagicParticlePrefab = Resources.Load<Transform>("MagicParticle");
        Transform MagicParticle = Instantiate(MagicParticlePrefab);
        MagicParticle.gameObject.SetActive(true);
    }

    /// <summary>
    /// Waits 1 s after the last tool before reporting the level finished.
    /// </summary>
    IEnumerator ShowFinishDialog()
    {
        yield return new WaitForSeconds(1f);

        OnGameDone();
    }

    public void OnGameDone()
    {
        ClassPageManager.Instance.SetLevelComplete();
    }

    /// <summary>
    /// Shared delay helper. It runs on this component, so deactivating the view's GameObject stops
    /// pending callbacks, as Unity stops coroutines then.
    /// </summary>
    IEnumerator DelayCallBack(float delay, Action callBack)
    {
        yield return new WaitForSeconds(delay);
        if (callBack != null)
        {
            callBack();
        }
    }

}

/*
 * Runs the level's play scene: it plays the intro story, starts the tool phase with background
 * music, and handles the hover callbacks that each tool raises on its targets. Each handler
 * animates its target with tweens and sounds and, once the tool's work is finished, calls
 * SetToolDone. SetToolDone locks the tool, shows a star and particles, sends it OnComplete, counts
 * the completed tools, and either enables the next tool in the array or, when five report
 * complete, activates the finishing story. The zoom helpers scale and move the shared container,
 * and SwimPageManager.Instance supplies the shared particles and the UI controller.
 */
using Bone2D;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 治疗类游戏游戏视图管理类
/// 首先加载故事，然后加载内容，然后加载工具
/// </summary>
public class SwimGameViewController : BaseView
{
    [Space]
    public AudioClip bgm;

    //故事
    public Level1Story story;
    public Armature mainArmature2;
    public Level1StoryFin finishStory;

    //内容Container用于所有weeks内容对象
    [Space]
    public Transform container;

    [Space]
    public UIToolCompleteCheck[] tools;

    [Space]
    public TweezerPlate plate;

    public SpriteRenderer iceBagFly;
    void Start()
    {
    }

    public void ShowStory(Action callBack)
    {
        StartCoroutine(DelayCallBack(0.1f, () =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);
            story.StartStory();
            // Subscribed on every call, so calling ShowStory twice would run the callback twice
            // when the story ends.
            story.OnStoryEnd += () =>
            {
                callBack();
            };
        }));
    }

    public void ShowMia()
    {
		// Lets Update start counting.
		_isGameStart=true;
		AudioManager.Instance.PlayBgMusic("Sounds/LV1/lv1_tools",true);
        mainArmature2.gameObject.SetActive(false);
    }
    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }
    #region 拔牙 碘酒

    /// <summary>
    /// 清洁药棉擦碘酒
    /// </summary>
    /// <param name="tool"></param>
    public void OnTool1Hover(CollisionTriggerTool tool)
    {
        // Each hover lowers the stain's alpha by 0.01, so about 100 hover calls clear a fully
        // opaque stain.
        SpriteRenderer stain=tool.currentCollider.GetComponent<SpriteRenderer>();
        Color color=stain.color;
        color.a-=0.01f;
        if(color.a<=0)
		{
			color.a=0;
			// When RemoveCurrentCollider calls this, the tool is sent back to its start position,
			// and it is marked done only after that return tween ends.
			tool.RemoveCurrentCollider(()=>{
				tool.drager.BackPosition();
				tool.drager.OnTweenOverAction += (obj) =>
				{
					SetToolDone(tool.gameObject);
					tool.StopSounds();
					AudioManager.Instance.PlaySoundEffect("Vo/good_f", 1, 0);
				};
				tool.SetDragEnable(false);
				tool.enabled=false;
			},true);
			// Fraction of targets cleared, computed after the removal: with 4 targets and 3
			// remaining, (4 - 3) / 4 = 0.25.
			var progress=(float)(tool.totalColliderCount-tool.targetColliderCount)/tool.totalColliderCount;
    		Messenger.DispatchEvent<string,float>("event_set_progress_indicator_progress",tool.name, progress);
						
			SwimPageManager.Instance.quanpingsmallParticle.transform.position=stain.transform.position;
            SwimPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
		}
		
		stain.color=color;
    }
    #endregion

    #region 动态垃圾捡垃圾
    public Transform trashParent;
    public Armature trashAnim;
    public void OnTool2Hover(CollisionTriggerTool tool)
    {
        tool.GetComponentInChildren<Armature>().animIndex = 1;
        // Attaches the picked item to the tool so that it moves with the tool.
        tool.currentCollider.transform.parent = tool.transform;
        tool.currentCollider.transform.DOLocalRotate(new Vector3(0,0,60),0.5f,RotateMode.FastBeyond360);
        if(tool.currentCollider.name== "Trash_9" || tool.currentCollider.name== "Trash_10")
        {
            // These two items show the sprite of their second child once picked.
            tool.currentCollider.GetComponent<SpriteRenderer>().sprite = tool.currentCollider.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite;
        }
        // Disables every trash collider so the tool holds only one item at a time.
        for (int i = 0; i < trashParent.childCount; i++)
        {
            trashParent.GetChild(i).GetComponent<CircleCollider2D>().enabled = false;
        }
    }

    public void Tool2Start()
    {
        trashAnim.animIndex = 1;
        trashAnim.transform.DOLocalMoveX(-1,0.6f);
    }

    public void Tool2End()
    {
        trashAnim.animIndex = 0;
        trashAnim.transform.DOLocalMoveX(-6,0.6f);
        // Child index 3 exists only when the tool holds more than three children; that child is
        // sent back under trashParent.
        if(tools[1].transform.childCount > 3)
        {
            tools[1].transform.GetChild(3).parent = trashParent;
        } 
    }

    public void tool2Over()
    {
        SetToolDone(tools[1].gameObject);
    }
    #endregion

    #region 动态垃圾捡西瓜皮
    public Transform leafPos;
    private int caughtLeafCount = 0;
    public void OnTool3Hover(CollisionTriggerTool tool)
    {
        // Each catch moves the landing spot 0.3 right; it starts from the default zero vector, so
        // the first item lands at x = 0.3.
        leafLandingPos.x += 0.3f;
        Destroy(tool.currentCollider.transform.parent.GetChild(0).gameObject);
        // Dragging stays off for the whole catch sequence, so no second catch can start until the
        // OnComplete below turns it back on.
        tool.SetDragEnable(false);
        AudioManager.Instance.PlaySoundEffect("Sounds/LV1/pickles_flyback", 1, 1);
        tool.GetComponentInChildren<Armature>().animIndex = 1;
        tool.currentCollider.transform.parent.parent = tool.transform.Find("TriggerPos").transform;
        // Snaps the item onto the trigger point.
        tool.currentCollider.transform.parent.localPosition = Vector3.zero;
        // At 0.15 s the item moves from the trigger point into the net slot.
        StartCoroutine(DelayCallBack(0.15f, () =>
        {
            tool.currentCollider.transform.parent.parent = tool.transform.Find("nets").Find("slots").Find("3").transform;
            tool.currentCollider.transform.parent.localPosition = Vector3.zero;
        }));

        // At 0.8 s the item flies 0.6 s to the landing row at leafPos's height; when it lands,
        // dragging resumes and the tool returns.
        StartCoroutine(DelayCallBack(0.8f, () =>
        {
            caughtLeafCount++;
            var endPos = new Vector3(leafLandingPos.x, leafPos.position.y, leafPos.position.z);
            tool.currentCollider.transform.parent.DORotate(new Vector3(0,0,60),0.6f,RotateMode.FastBeyond360);
            tool.currentCollider.transform.parent.DOMove(endPos, 0.6f).OnComplete(() => 
            {
                tool.currentCollider.transform.parent.parent = leafPos;
                tool.SetDragEnable(true);
                tool.drager.BackPosition();
                Destroy(tool.currentCollider.gameObject);
                tool.GetComponentInChildren<Armature>().animIndex = 0;
                // The fifth landed item swaps this tool for the besom tool.
                if(caughtLeafCount == 5)
                {
                    tool.gameObject.SetActive(false);
                    besomTool.SetActive(true);
                }
            });
        }));
    }
    #endregion

    #region 刷子弄走物品
    public GameObject besomTool;
    private Vector3 leafLandingPos;
    private bool _isBesomWorking;
    public void OnBesomHover(CollisionTriggerTool tool)
    {
        // Skips hovers while a push tween still holds the collider disabled.
        if (!tool.currentCollider.enabled)
            return;

        Collider2D collider = tool.currentCollider;
        Transform target = tool.currentCollider.transform;
        // The flag allows only one +30/-30 degree swing at a time, however often hover fires.
        if (!_isBesomWorking)
        {
            _isBesomWorking = true;
            tool.transform.DORotate(new Vector3(0, 0, 30), 0.1f, RotateMode.Fast).SetRelative(true).OnComplete(() =>
            {
                tool.transform.DORotate(new Vector3(0, 0, -30), 0.1f, RotateMode.Fast).SetRelative(true);
                _isBesomWorking = false;
            });
        }

        // Each push moves the item 0.3 left; the collider is disabled until the tween ends, so
        // there is one push per tween.
        target.parent.DOLocalMoveX(-0.3f, 0.3f, false).SetRelative(true).OnComplete(() =>
        {
            collider.enabled = true;
        }).SetEase(Ease.OutSine);

        collider.enabled = false;
        // The world position is read before this push's tween has moved it; past -0.9 the item is
        // thrown 3 more units left and its collider is removed.
        if (target.parent.position.x < -0.9f)
        {
            target.parent.DOMoveX(-3, 0.7f).SetEase(Ease.InBack).SetRelative(true).OnComplete(() => { });

            tool.RemoveTargetCollider(collider, () =>
            {
                tool.drager.BackPosition();
                tool.drager.OnTweenOverAction += (obj) =>
                {
                    // The besom's completion activates tools[2] and marks that tool done, not the
                    // besom.
                    var go = tools[2].gameObject;
                    go.SetActive(true);
                    tool.gameObject.SetActive(false);
                    SetToolDone(go);
                };
                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
            }, true);
        }
    }
    #endregion

    #region 鱼竿捞鱼
    public void OnTool4Hover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        Transform target = tool.currentCollider.transform;
        // Offset from the tool's trigger point to the target; moving the tool by it places the
        // trigger point on the target, 0.4 to the right, with depth kept.
        Vector3 endPos = tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position;
        endPos.z = 0f;
        endPos.x += 0.4f;
        tool.transform.DORotate(new Vector3(0, 0, 20), 0.5f);
        tool.transform.DOMove(endPos, 0.3f).SetRelative(true).OnComplete(() =>
        {
            SwimPageManager.Instance.uiController.ShowSecondBar(0);
        });
    }
    #endregion;

    #region 换绷带
    public void ChangeCleaner(GameObject go)
    {
        Image img = go.transform.GetChild(1).GetComponent<Image>();
        // Copies the chosen option's sprite onto the tool's "Image" child.
        tools[3].transform.Find("Image").GetComponent<Image>().sprite = img.sprite;
    }
    public void OnCleanerConfirmed()
    {
        // Input stays blocked until the 2 s fade below completes.
        BlockLayer.Show("BlockLayer2");
        CollisionTriggerTool tool = tools[3].GetComponent<CollisionTriggerTool>();
        ParticleSystem partile = tool.GetComponentInChildren<ParticleSystem>();
        partile.Play();
        // Captured now because the collider is removed when the fade ends.
        Transform currentTarget = tool.currentCollider.transform;
        var sprR=tool.currentCollider.GetComponent<SpriteRenderer>();

        AudioManager.Instance.PlaySoundEffect("Sounds/LV1/spray", 1, 0);
        DOTween.To(() => sprR.color, c => sprR.color = c, Color.clear, 2).OnComplete(() =>
        {
            tool.RemoveCurrentCollider(()=>{
                tool.drager.OnTweenOverAction += (obj) =>
                {             
                    SetToolDone(tool.gameObject);
                };
            },true);
            partile.Stop();
            tool.SetDragEnable(true);
            tool.drager.BackPosition();

            SwimPageManager.Instance.quanpingsmallParticle.transform.position=currentTarget.position;
            SwimPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);

            BlockLayer.Remove(0f);
        });
    }

    #endregion

    #region 工具5
    public void OnTool5Hover(CollisionTriggerTool tool)
    {
        SwimPageManager.Instance.uiController.ShowDIYPopup(tool.transform);
        AudioManager.Instance.PlaySoundEffect("Vo/13", 1, 0);
    }
    #endregion

    #region 自由DIY回调
    public Transform diyPOS;
    public void SwimPoorDIYBack(AddSwimPopupController popup, int balloonNum, int chairNum, int garnishNum)
    {
        AudioManager.Instance.PlaySoundEffect("Vo/f_welldone", 1, 0);
        // Applies the popup's three choices as display indices of named slots in diyPOS's first
        // child.
        diyPOS.GetChild(0).Find("slots").Find("chair9").GetComponent<Slot>().displayIndex = chairNum;
        diyPOS.GetChild(0).Find("slots").Find("small4").GetComponent<Slot>().displayIndex = balloonNum;
        diyPOS.GetChild(0).Find("slots").Find("big3").GetComponent<Slot>().displayIndex = garnishNum;
        StartCoroutine(DelayCallBack(1, () =>
        {
            SetToolDone(tools[4].gameObject);

            SwimPageManager.Instance.quanpingsmallParticle.transform.position=diyPOS.position;
            SwimPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
        }));
    }
    #endregion


    #region 缩放镜头ui座椅位置

    public void ZoomInBody()
    {
        // Scale and move both last 0.4 s, so they finish together.
        container.DOScale(1.8f, 0.4f).SetEase(Ease.OutQuart);
        container.DOLocalMove(new Vector3(-0.71f, -0.2f, 0f), 0.4f).SetEase(Ease.OutQuart);
    }

    public void ZoomInHead(Action callBack = null)
    {
        container.DOScale(1.8f, 0.4f).SetEase(Ease.OutQuart);
        // Assigning onComplete replaces any earlier callback on this tween; the callback runs when
        // the move ends.
        container.DOLocalMove(new Vector3(-0.5f, -2.6f, 0f), 0.4f).SetEase(Ease.OutQuart).onComplete = () =>
        {
            if (callBack != null)
            {
                callBack();
            }
        };
    }

    public void ZoomOut(Action callBack = null)
    {
        container.DOScale(1f, 0.4f).SetEase(Ease.OutQuart);
        container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutQuart).onComplete = () =>
        {
            if (callBack != null)
            {
                callBack();
            }
        };
    }
    #endregion

    /// <summary>
    /// Timeline: drag and raycast are off at once, the star and particles play at 0.7 s, and the
    /// tool is finalized at 1 s.
    /// </summary>
    private void SetToolDone(GameObject t)
    {
        var collisionTool = t.GetComponent<CollisionTriggerTool>();
        if (collisionTool)
        {
            collisionTool.SetDragEnable(false);
        }
        var image = t.GetComponent<Image>();
        if (image)
        {
            image.raycastTarget = false;
        }
        StartCoroutine(DelayCallBack(0.7f, () =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/tool_done", 1, 0);
            Transform StarAnimPrefab = Resources.Load<Transform>("StarAnimImage");
            Transform StarAnimImage = Instantiate(StarAnimPrefab);
            StarAnimImage.DOMove(t.transform.position + new Vector3(0.2f, 0, 0), 0.5f).SetDelay(0.5f).OnComplete(() =>
            {
                Destroy(StarAnimImage.gameObject);
            });
            SwimPageManager.Instance.quanpingParticle.Play();
        }));

        StartCoroutine(DelayCallBack(1, () =>
        {
            t.SendMessage("OnComplete");
            if (image)
            {
                image.raycastTarget = true;
            }
            int doneCount = 0;
            // The next tool is picked by count, so tools are expected to complete in array order:
            // with tools 0 and 1 done, doneCount is 2 and tools[2] is enabled.
            foreach (var c in tools) if (c.Complete) doneCount++;
            if (doneCount == 5)
            {
                // Started by name; it matches the FinStory coroutine below.
                StartCoroutine("FinStory");
            }
            else
            {
                StartCoroutine(DelayCallBack(1f, () =>
                {
                    var c = tools[doneCount];
                    c.SetTouchEnable(true);
                }));
            }
        }));
    }
    IEnumerator FinStory()
    {
        yield return new WaitForSeconds(2f);
        SwimPageManager.Instance.uiController.HideFirstBar();
        yield return new WaitForSeconds(1f);
        // Activating the object runs Level1StoryFin's OnEnable, which starts the ending.
        finishStory.gameObject.SetActive(true);
    }

    private void ShowMagicParticle()
    {
        Transform MagicParticlePrefab = Resources.Load<Transform>("MagicParticle");
        Transform MagicParticle = Instantiate(MagicParticlePrefab);
        MagicParticle.gameObject.SetActive(true);
    }

    #region 调试
    bool _isGameDone = false;
	bool _isGameStart=false;
    float _painfulTick;
    public void OnGameDone()
    {
        _isGameDone = true;
		SwimPageManager.Instance.SetLevelComplete();
    }

    public void Update()
    {
        if (_isGameDone) return;
		if(!_isGameStart) return;
        // Runs a 12 s repeating counter only between ShowMia and OnGameDone.
        _painfulTick+=Time.deltaTime;
        if(_painfulTick>=12) _painfulTick=0;
    }
    #endregion

    IEnumerator DelayCallBack(float delay, Action callBack)
    {
        yield return new WaitForSeconds(delay);
        // A null callback is allowed; the wait still happens.
        if (callBack != null)
        {
            callBack();
        }
    }
    public void TestL1()
    {
        StartCoroutine("FinStory");
    }
}

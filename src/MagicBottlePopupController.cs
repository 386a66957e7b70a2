/*
 * Runs the colour-changing bottle popup, where tool bottles dragged onto the bowl are poured into
 * it. Each pour fills the next target slot, tints the water material and plays the next bowl clip;
 * after three pours a spoon slides in for a stir, and then the popup closes. OnBottleHover starts
 * a pour, and Pour and BowlAnimation carry it through. OnBowlAnimationDone clears the shared
 * _isPouring flag, so only one pour runs at a time. _bowlAnimationIndex and pourIndex each advance
 * once per pour and decide the clip, the slot and when the spoon appears, while an idle timer in
 * Update re-shows the hand tip.
 */
using System.Collections;
using System.Collections.Generic;
using Bone2D;
using DG.Tweening;
using FilmColorGrading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 变色瓶
/// </summary>
public class MagicBottlePopupController : BasePopUp
{
    //瓶子匹配页面
    [Space]
    public RectTransform targetBottlesParent;
    public RectTransform toolBottlesParent;
    public RectTransform handTip;
    [Space]
    public Armature bowlArmature;//碗
    public RectTransform toolSpoon;
    public Transform bowlCenter;
    public RectTransform pourPosition;
    [Space]
    public Material waterMat;
    public Color[] waterColors;
    [Space]
    public GameObject stirMagicEffect;
    public ParticleSystem spoonPourParticle;
    /// <summary>
    /// Set when a pour starts and cleared when a bowl clip finishes, so hovering another bottle in
    /// between is ignored.
    /// </summary>
    private bool _isPouring;
    /// <summary>
    /// Index of the next bowl clip. It is incremented when a clip starts, so it already counts that
    /// clip by the time OnBowlAnimationDone reads it.
    /// </summary>
    private int _bowlAnimationIndex;
    /// <summary>
    /// Tool bottles not yet poured, in order. The hand tip points at the first one.
    /// </summary>
    private List<RectTransform> _allTools;

    void Awake()
    {
    }

    protected override IEnumerator Start()
    {
        checkViewLoaded = MakeupPageManager.Instance.gameViewController;
        return base.Start();
    }

    protected override void OnUnlockContents()
    {
    }

    /// <summary>
    /// Count of filled target slots, which is also the index of the next slot to fill.
    /// </summary>
    int pourIndex = 0;
    /// <summary>
    /// Seconds without mouse input while the hand tip is hidden.
    /// </summary>
    private float intervalTick;

    protected override void OnStart()
    {
        base.OnStart();
        InitAllTarget();

        bowlArmature.animIndex = _bowlAnimationIndex;
        // Speed 0 holds the bowl still until PlayBowlAnimation sets the speed to 1.
        bowlArmature.animator.speed = 0;
    }

    private void InitAllTarget()
    {
        _allTools = new List<RectTransform>();
        foreach (Transform tool in toolBottlesParent)
        {
            tool.GetComponent<CollisionTriggerTool>().enabled = true;
            _allTools.Add(tool.GetComponent<RectTransform>());
        }
        // ShowRandomTips reads _allTools[0], so at least one tool bottle must have been collected.
        ShowRandomTips();
    }

    /// <summary>
    /// Shuffles 0 to 8 by drawing without replacement and gives the first childCount values to the
    /// target slots. The matching tool bottles become pourable, so there must be at least nine tool
    /// bottles. Example: draws of 4, 0, 7 with three targets show 4, 0 and 7 and enable tools 4, 0
    /// and 7.
    /// </summary>
    private void InitRandomTarget()
    {
        //随机化显示
        var randomIndexs = new List<int>();
        for (int i = 0; i < 9; i++)
        {
            randomIndexs.Add(i);
        }

        var indexList = new List<int>();
        while (randomIndexs.Count != 0)
        {
            var index = Random.Range(0, randomIndexs.Count);
            indexList.Add(randomIndexs[index]);
            randomIndexs.RemoveAt(index);
        }

        for (int i = 0; i < targetBottlesParent.childCount; i++)
        {
            var bottle = targetBottlesParent.GetChild(i);
            var displayer = bottle.GetComponent<DisplaySpriteFrames>();
            displayer.displayIndex = indexList[i];
        }

        _allTools = new List<RectTransform>();
        for (int i = 0; i < indexList.Count; i++)
        {
            var bottle = toolBottlesParent.GetChild(indexList[i]);
            // Every shuffled bottle gets the drag handlers, but only the bottles shown as targets
            // become pourable.
            if (i < targetBottlesParent.childCount)
            {
                var tool = bottle.GetComponent<CollisionTriggerTool>();
                tool.enabled = true;
                _allTools.Add(tool.GetComponent<RectTransform>());
            }
            UGUIDrag drag = bottle.GetComponent<UGUIDrag>();
            drag.OnPrevBeginDragAction += OnBottleBeginDrag;
            drag.OnEndDragAction += OnBottleEngDrag;
        }

        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            handTip.anchoredPosition = _allTools[0].anchoredPosition;
            handTip.DOAnchorPos(new Vector2(0, -175), 1.6f).SetLoops(-1);  
        }
    }

    private void ShowRandomTips()
    {
        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            handTip.DOKill();
            handTip.anchoredPosition =  _allTools[0].anchoredPosition;
            handTip.DOAnchorPos(new Vector2(0, -175), 1.6f).SetLoops(-1);  
        }
    }

    private void OnBottleBeginDrag(UGUIDrag tool, PointerEventData data)
    {
        
    }
    
    private void OnBottleEngDrag(UGUIDrag tool, PointerEventData data)
    {
        // Puts the bottle's child animator back on its default state when a drag ends.
        tool.transform.GetChild(0).GetComponent<Animator>().Play("1default");
    }

    public void OnBottleHover(CollisionTriggerTool tool)
    {
        Debug.Log("OnBottleHover");
        if (_isPouring)
        {
            return;
        }
        _isPouring = true;

        MakeupPageManager.Instance.PlayRandomSoundImmediately();
        AudioManager.Instance.PlaySoundEffect("Sounds/LV2/open_bottle", 1f, 0.7f);
        var index = tool.transform.GetChild(0).GetComponent<MagicBottle>().displayIndex;
        var color = waterColors[index];
        // Converted to Color32 so alpha can be forced to 255, which makes the water fully opaque
        // whatever alpha the palette entry has.
        Color32 toColor = new Color(color.r, color.g, color.b, color.a);
        toColor.a = 255;
        // Removing the tool moves the hand tip to the next unpoured bottle.
        _allTools.Remove(tool.GetComponent<RectTransform>());
        ShowTargetBottle(index);
        // The water tint starts after 2.5 seconds and blends over 0.7 seconds from the material's
        // current colour.
        DOTween.To(GetWaterColor, SetWaterColor, toColor, 0.7f).SetDelay(2.5f);
        tool.enabled = false;
        tool.SetDragEnable(false);
        // The bottle moves to the pour spot in half a second, and then Pour runs on its child
        // animator.
        tool.transform.DOMove(pourPosition.position, .5f)
            .OnComplete(() =>
            {
                var animator = tool.transform.GetChild(0).GetComponent<Animator>();
                StartCoroutine(Pour(animator, tool));
            });
    }

    private void HideTargetBottle(int index)
    {
        for (int i = 0; i < targetBottlesParent.childCount; i++)
        {
            var bottle = targetBottlesParent.GetChild(i);
            var displayer = bottle.GetComponent<DisplaySpriteFrames>();
            if (displayer.displayIndex == index)
            {
                bottle.GetComponent<Image>().DOColor(Color.gray, 0.5f);
            }
        }
    }

    private void ShowTargetBottle(int index)
    {
        // Slots fill in pour order, not by colour: the first bottle poured, whatever its index,
        // lands in slot 0.
        var bottle = targetBottlesParent.GetChild(pourIndex++);
        var displayer = bottle.GetComponent<DisplaySpriteFrames>();
        displayer.displayIndex = index;
        bottle.GetComponent<Image>().DOFade(1, .3f);
        // Once every slot is filled, the tool bottles stop receiving raycasts, so none can be
        // dragged again.
        if (pourIndex == targetBottlesParent.childCount)
        {
            foreach (Transform tool in toolBottlesParent)
            {
                tool.GetComponent<Image>().raycastTarget = false;
            }
        }
    }

    private Color GetWaterColor()
    {
        return waterMat.GetColor("_Color");
    }

    private void SetWaterColor(Color color)
    {
        waterMat.SetColor("_Color", color);
    }

    /// <summary>
    /// Waits for the 2open state to end and pauses half a second. It then starts the bowl clip, and
    /// after one more second the particle. Finally it waits until the next animator state is
    /// 4kongpingzi before sending the bottle back.
    /// </summary>
    IEnumerator Pour(Animator animator, CollisionTriggerTool tool)
    {
        animator.Play("2open");
        while (animator.GetCurrentAnimatorStateInfo(0).IsName("2open"))
        {
            yield return null;
        }

        yield return new WaitForSeconds(.5f);
        PlayBowlAnimation(_bowlAnimationIndex++);
        yield return new WaitForSeconds(1f);
        ShowPourParticle(tool);
        while (animator.GetNextAnimatorStateInfo(0).IsName("4kongpingzi") == false)
        {
            yield return null;
        }
        tool.GetComponent<UGUIDrag>().BackPosition();
    }

    private void ShowPourParticle(CollisionTriggerTool tool)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/LV2/pouring");
        var bottle = tool.transform.GetChild(0).GetComponent<MagicBottle>();
        // The particle starts at the bottle's fourth slot, shifted 0.2 units right, so slots needs
        // at least four entries.
        var particlePosition = bottle.slots[3];
        var pourRes = Resources.Load<Transform>("BottlePour");
        var particle = Instantiate(pourRes);
        particle.transform.position = particlePosition.transform.position + new Vector3(0.2f, 0, 0);
        // Flies to the bowl over two seconds, then stops emitting.
        particle.DOMove(bowlCenter.position, 2)
            .OnComplete(() =>
            {
                particle.GetComponent<ParticleSystem>().Stop();
            });
    }

    /// <summary>
    /// Final step: the spoon is destroyed and the next bowl clip plays. At 5.5 seconds the spoon
    /// particle runs for one second, and at 9 seconds the popup closes and asks the game view to
    /// show the bottle tool drag.
    /// </summary>
    public void OnSpoonHover(CollisionTriggerTool tool)
    {
        Destroy(tool.gameObject);
        PlayBowlAnimation(_bowlAnimationIndex++);
        AudioManager.Instance.PlaySoundEffect("Sounds/LV2/water_splash");
        stirMagicEffect.gameObject.SetActive(true);
        StartCoroutine(delayCallFunc(5.5f, () =>
        {

            AudioManager.Instance.PlaySoundEffect("Sounds/LV2/pouring");
            spoonPourParticle.Play();

            StartCoroutine(delayCallFunc(1.0f, () =>
            {
                spoonPourParticle.Stop();
            }));
        }));

        StartCoroutine(delayCallFunc(9f, () =>
        {
            Close();
            MakeupPageManager.Instance.gameViewController.ShowMagicBottleToolDrag(1.5f);
        }));
    }

    IEnumerator delayCallFunc(float delay, System.Action callBack)
    {
        yield return new WaitForSeconds(delay);
        callBack();
    }
    protected override void OnShow()
    {
        base.OnShow();
    }

    private void PlayBowlAnimation(int index)
    {
        StartCoroutine(BowlAnimation(index));
    }
    /// <summary>
    /// Plays the armature's clip at this index and checks every frame until normalised time reaches
    /// 1 outside a transition, meaning the clip has played through once.
    /// </summary>
    private IEnumerator BowlAnimation(int index)
    {
        bowlArmature.animator.Play(bowlArmature.anims[index]);
        bowlArmature.animator.speed = 1;
        AnimatorStateInfo stateInfo;
        while (true)
        {
            stateInfo = bowlArmature.animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.normalizedTime >= 1f && !bowlArmature.animator.IsInTransition(0))
            {
                break;
            }
            yield return null;
        }

        OnBowlAnimationDone();
    }

    private void OnBowlAnimationDone()
    {
        _isPouring = false;
        Debug.Log("OnBowlAnimationDone: " + _bowlAnimationIndex);
        // After the third pour the counter reads 3 (clips 0, 1 and 2 started), so the spoon
        // appears. The stir clip raises the counter to 4, so this runs once.
        if (_bowlAnimationIndex == 3)
        {
            toolSpoon.gameObject.SetActive(true);
            // Waits four seconds, slides 768 units left of the spoon's current place in half a
            // second, then moves the hand tip onto it.
            toolSpoon.DOAnchorPosX(-768f, 0.5f).SetRelative().SetDelay(4f).OnComplete(() =>
            {
                if (handTip)
                {
                    handTip.DOKill();
                    //添加手势提示
                    handTip.gameObject.SetActive(true);
                    handTip.anchoredPosition = toolSpoon.GetComponent<RectTransform>().anchoredPosition;
                    handTip.DOAnchorPos(new Vector2(0, -175), 1.6f).SetLoops(-1);
                }
            });
        }
    }

    void Update()
    {
        // Holding the mouse button resets the idle timer.
        if (Input.GetMouseButton(0))
        {
            intervalTick = 0;
        }
        
        // While the tip is hidden and fewer than three slots are filled, eight idle seconds bring
        // the tip back on the next bottle.
        if (handTip.gameObject.activeSelf == false && pourIndex < 3)
        {
            intervalTick += Time.deltaTime;
            if (intervalTick > 8f)
            {
                intervalTick = 0;
                ShowRandomTips();
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
    }
}

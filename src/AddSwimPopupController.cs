/*
 * Lets the player dress a swim figure by picking a balloon, a chair and a garnish from icon bars.
 * Picking an icon sets the display index of the matching Bone2D slot on the figure and stores that
 * index. On close, the three stored indices go back to the game view controller. Only one icon bar
 * sits inside secondContent at a time: ShowSecondBar parks the current bar back under the popup
 * and slides the requested one in. The value -1 is the start value and the value ClearAll writes
 * for each choice.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DevolverDigital.Localization;
using DG.Tweening;
using DevolverDigital.SmallFry;
using System.Collections.Generic;

public class AddSwimPopupController : BasePopUp
{
	[Space]
	public RectTransform secondContent;
    public RectTransform balloonsIcons;
	public RectTransform chairIcons;
	public RectTransform garnishIcons;
	public RectTransform handTip;
    public RectTransform swim;

    private int balloonNum = -1;
    private int chairNum = -1;
    private int garnishNum = -1;

    /// <summary>
    /// All three icon bars start hidden; ShowSecondBar turns on whichever one is asked for, and
    /// OnShow opens the balloon bar first.
    /// </summary>
    void Awake()
    {
        balloonsIcons.gameObject.SetActive(false);
        chairIcons.gameObject.SetActive(false);
        garnishIcons.gameObject.SetActive(false);
    }

    protected override void OnUnlockContents()
    {
        UnlockToolIcons(balloonsIcons);
        UnlockToolIcons(chairIcons);
        UnlockToolIcons(garnishIcons);
    }
    protected override IEnumerator Start()
	{
		// Assigned before the base Start coroutine is returned, so the base routine already sees
		// the game view controller.
		checkViewLoaded = SwimPageManager.Instance.gameViewController;
		return base.Start ();
	}

	//初始化
	protected override void OnStart()
	{
		base.OnStart();
	}

	//显示界面
	protected override void OnShow()
	{
		base.OnShow();
        ShowSecondBar(balloonsIcons);
	}

    /// <summary>
    /// The bar starts 30% of its own width to the right and slides to x = 0 with an overshoot over
    /// one second after a 0.1 s delay; a 1000-wide bar starts at x = 300. secondContent takes the
    /// bar's width. DOKill stops a slide still running, so quick repeated taps don't stack tweens.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        ClearSecondBarContent();
        bar.gameObject.SetActive(true);
		bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;
        bar.DOKill();
        bar.DOAnchorPosX(0, 1).SetDelay(0.1f).SetEase(Ease.OutBack);
    }

	void ClearSecondBarContent()
	{
		// Only the first child is moved out, because ShowSecondBar leaves at most one bar in
		// secondContent. It is parked off screen and hidden so it can be shown again later.
		if(secondContent.childCount > 0)
		{
			RectTransform rt = secondContent.GetChild(0) as RectTransform;
			rt.SetParent(transform);
			rt.anchoredPosition = new Vector2(2000, 2000);
            rt.gameObject.SetActive(false);
		}
	}

    public void AddBalloons(GameObject go)
    {
        // The icon's position among its siblings becomes both the stored number and the slot's
        // display index, so the icon order must match the slot's display order.
        balloonNum = go.GetIndexInParent();
        swim.transform.GetChild(0).Find("slots").Find("small4").GetComponent<Bone2D.Slot>().displayIndex = balloonNum;
    }

    public void AddChair(GameObject go)
    {
        chairNum = go.GetIndexInParent();
        swim.transform.GetChild(0).Find("slots").Find("chair9").GetComponent<Bone2D.Slot>().displayIndex = chairNum;
    }

    public void AddGarnish(GameObject go)
    {
        garnishNum = go.GetIndexInParent();
        swim.transform.GetChild(0).Find("slots").Find("big3").GetComponent<Bone2D.Slot>().displayIndex = garnishNum;
    }
    public void ClearAll() {
        ConfirmPopUpController _popup = ConfirmPopUpController.CreateAlert();
        _popup.txtInfo.fontSize += 5;
        // Slots and stored numbers are reset only when the player confirms the dialog; cancelling
        // keeps every choice.
        _popup.Show("Delete it?", (confirmed)=>{
            if(confirmed) {
                swim.transform.GetChild(0).Find("slots").Find("small4").GetComponent<Bone2D.Slot>().displayIndex = -1;
                balloonNum = -1;
                swim.transform.GetChild(0).Find("slots").Find("chair9").GetComponent<Bone2D.Slot>().displayIndex = -1;
                chairNum = -1;
                swim.transform.GetChild(0).Find("slots").Find("big3").GetComponent<Bone2D.Slot>().displayIndex = -1;
                garnishNum = -1;
            }
        });
    }

    protected override void OnClose()
    {
        base.OnClose();
        GamePageManager.gamePageInstance.ResetSoundRandCount();
        // Each number is -1 if that part was never picked or was cleared.
        SwimPageManager.Instance.gameViewController.SwimPoorDIYBack(this, balloonNum, chairNum, garnishNum);
    }
}

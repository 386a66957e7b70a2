/*
 * Runs a spray-the-insects popup. On show it slides the clearing tool bar into the second content
 * area. Change reveals the spray tool and picks its sprite from the chosen item's position. Each
 * kill plays the spray animation, destroys the touched target and returns the tool; after five
 * kills the popup closes and tells the class page's view to continue.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Bone2D;

public class KillPopupController : BasePopUp
{
	[Space]
	public RectTransform secondContent;
    public RectTransform cleanrIcons;
    public RectTransform clearn;
    public RectTransform handUI;
    public RectTransform handUIPos;
    /// <summary>
    /// pickCount gates the one-time reveal of the tool and hand hint; killCount counts destroyed
    /// targets toward five.
    /// </summary>
    int pickCount = 0;
    int killCount = 0;
    void Awake()
    {
        cleanrIcons.gameObject.SetActive(false);
    }
    protected override void OnUnlockContents()
    {
        UnlockToolIcons(cleanrIcons);
    }
    protected override IEnumerator Start()
    {
        return base.Start();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
        ShowSecondBar(cleanrIcons);
	}

	public void ShowSecondBar(RectTransform bar)
    {
        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        // The bar starts offset right by 30% of its width, e.g. 120 for a 400-wide bar, then eases
        // to x = 0 over one second; the container takes the bar's width first.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0f);
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;

        bar.DOKill();
        bar.DOAnchorPosX(0f, 1f).SetDelay(0.1f).SetEase(Ease.OutBack);
    }

    void ClearSecondBarContent()
    {
        if (secondContent.childCount > 0)
        {
            RectTransform child = secondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000f, 2000f);
            child.gameObject.SetActive(false);
        }
    }
    public void Change(GameObject go)
    {
        if(pickCount < 1)
        {
            clearn.gameObject.SetActive(true);
            handUI.gameObject.SetActive(true);
            handUI.DOAnchorPos(handUIPos.anchoredPosition, 1.5f).SetLoops(-1);
        }
        pickCount++;
        // The slot's displayIndex follows the picked object's sibling index, so a different item
        // changes the tool's sprite.
        clearn.transform.GetChild(0).Find("slots/insectifuge_1").GetComponent<Slot>().displayIndex = go.GetIndexInParent();

    }

    public void KillHover(CollisionTriggerTool tool)
    {
        StartCoroutine(Kill(tool));
    }
    IEnumerator Kill(CollisionTriggerTool tool)
    {
        // Dragging stays off for the whole 0.25 + 1.6 second sequence and is re-enabled only after
        // the target is destroyed.
        tool.SetDragEnable(false);
        tool.transform.DOLocalMove(tool.currentCollider.transform.localPosition + new Vector3(60, 40, 0), 0.2f);
        yield return new WaitForSeconds(0.25f);
        tool.GetComponentInChildren<Armature>().animIndex = 1;
        AudioManager.Instance.PlaySoundEffect("Sounds/LV1/spray");
        yield return new WaitForSeconds(1.6f);
        tool.GetComponentInChildren<Armature>().animIndex = 0;
        // Destroy takes effect at the end of the frame, so the collider's name is still readable
        // for the sound choice below.
        Destroy(tool.currentCollider.gameObject);
        if (tool.currentCollider.name == "insect1" || tool.currentCollider.name == "insect3")
            AudioManager.Instance.PlaySoundEffect("Sounds/LV3/kill1");
        else if (tool.currentCollider.name == "insect5")
            AudioManager.Instance.PlaySoundEffect("Sounds/LV3/kill2");
        else
            AudioManager.Instance.PlaySoundEffect("Sounds/LV3/kill3");
        AudioManager.Instance.StopSoundEffect("Sounds/LV3/clear");
        tool.SetDragEnable(true);
        tool.drager.BackPosition();
        killCount++;
        if (killCount >= 5)
            StartCoroutine(OnFinished());
    }
    IEnumerator OnFinished()
    {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0.5f);
        BlockLayer.Remove();
        Close();
        ClassPageManager.Instance.gameViewController.Over4();
    }
    protected override void OnClose()
    {
        base.OnClose();
        GamePageManager.gamePageInstance.ResetSoundRandCount();
    }
}

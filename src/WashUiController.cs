using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a side toolbar with DOTween. A first bar of tool buttons swaps with either a second bar,
/// which shows one SecondIcons panel at a time in a scroll content, or the mouseRed panel, which
/// shows its own bar. Each swap slides one bar out and the other in, and shows BlockLayer until the
/// incoming tween completes.
/// </summary>
public class WashUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;

    public RectTransform firstBar;

    public RectTransform secondBar;
    /// <summary>
    /// Set in Awake from secondBar's "ScrollBar/Viewport/Content". It holds one panel at a time,
    /// because ClearSecondBarContent moves child 0 out before a new panel is added.
    /// </summary>
    private RectTransform m_SecondContent;

    /// <summary>
    /// These panels stay inactive until ShowSecondBar reparents one into m_SecondContent.
    /// HideSecondBar compares index 0 against the shown panel.
    /// </summary>
    public RectTransform[] SecondIcons;

    public RectTransform handTip;

    /// <summary>
    /// Kept so that the next ShowHandTip or HideHandTip can kill the running loop.
    /// </summary>
    private Sequence m_HandTipQue;



    public RectTransform mouseRed;

    /// <summary>
    /// Receives the bar from ShowMouseBar. ClearMouseBarContent parks the previous bar under
    /// mouseRedIconParent.
    /// </summary>
    public RectTransform secondContent;
    public Transform mouseRedIconParent;



    private void Awake()
    {
        // Sets up m_SecondContent and hides every bar before any Show method can run.
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
        firstBar.gameObject.SetActive(false);
        secondBar.gameObject.SetActive(false);
        foreach (var item in SecondIcons)
        {
            item.gameObject.SetActive(false);
        }
    }


    public void UnlockToolsAndDecoras()
    {
        foreach (var item in SecondIcons)
        {
            UnlockToolIcons(item);
        }
    }

    private void UnlockToolIcons(Transform icons)
    {
        // Unity's bool conversion skips null or destroyed array slots.
        if (icons)
        {
            // includeInactive is true, so buttons inside parked, inactive panels are unlocked too.
            var toolButton = icons.GetComponentsInChildren<ToolIconButton>(true);
            foreach (var item in toolButton)
            {
                item.Unlock(false);
            }
        }
    }

    public void UnlockLevels()
    {
        var tools = firstBar.GetComponentsInChildren<BaseTool>(true);
        foreach (var item in tools)
        {
            // Tools with any other iapShopType are left locked.
            if (item.iapShopType == IapPopUp.IapShopType.Full_Level)
                item.Unlock();
        }
    }

    public void HideHandTip()
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        // Kills the previous loop first so that two sequences never drive the hand at once.
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);
        // Resets the colour to opaque because a killed loop may have stopped partway through its
        // fade-out.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        // Moving it to the last sibling draws the hand above the other children of its parent.
        handTip.transform.SetAsLastSibling();

        // One cycle is a 0.2s fade in, a move over `during` seconds, a 0.2s fade out and a 0.2s
        // pause. For example, during = 1 gives a 1.6s cycle.
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);

        // With -1 the sequence loops until it is killed.
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    /// <summary>
    /// This is a coroutine, so it must be started with StartCoroutine.
    /// </summary>
    public IEnumerator ShowUI(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);

        // Child 0 is skipped. At most children 1–6 are moved 200 units left so they can slide back
        // one by one, and the second loop uses the same bounds so it restores exactly these
        // children.
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            Vector2 temp = child.anchoredPosition;
            temp.x -= 200;
            child.anchoredPosition = temp;
        }

        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Waits for the bar to finish sliding in before the children move.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(.05f);
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            // Each child returns to its original x, with 0.1s between starts. Six children take
            // 0.6s.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            yield return new WaitForSeconds(.1f);
        }

        BlockLayer.Remove();

        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The three top buttons drop to y -60, each starting 0.1s after the previous one.
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);

    }

    public void HideFirstBar()
    {
        // Stops any slide in progress so that the two tweens don't compete.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }


    public void ShowSecondBar(int index)
    {
        ShowSecondBar(SecondIcons[index]);
    }

    /// <summary>
    /// Sequence: the first bar leaves from 0.4s to 0.8s. The second bar enters from 1.0s to 1.4s
    /// and then removes BlockLayer. The panel then drops to y 0 from 1.4s to 2.15s.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");
        // Parks the previous panel first so that the content holds only the new one.
        ClearSecondBarContent();
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });

        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);
        // Reparents before positioning so that anchoredPosition is relative to the content.
        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        // Starts the panel half its height above its rest position. For example, a height of 400
        // starts at y 200.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);

        // The content height matches the panel, and the content scrolls back to its origin.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;

        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 1f);
        secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });

        bar.DOKill();

        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Reverses ShowSecondBar: the second bar leaves at 0.4s, and the first bar returns at 0.9s and
    /// then removes BlockLayer.
    /// </summary>
    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            // Runs once the bar is out. Each content child needs a ToggleGroup and each of its
            // children a Toggle; otherwise GetComponent returns null and the access throws.
            foreach (Transform item in m_SecondContent)
            {
                ToggleGroup toggleGroup = item.GetComponent<ToggleGroup>();

                // Allowing switch-off lets every toggle be turned off. The setting is restored
                // afterwards.
                toggleGroup.allowSwitchOff = true;

                foreach (Transform trans in item)
                {
                    trans.GetComponent<Toggle>().isOn = false;
                }

                toggleGroup.allowSwitchOff = false;
            }

            secondBar.gameObject.SetActive(false);
        });

        firstBar.gameObject.SetActive(true);
        firstBar.DOKill();

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
        // This check runs immediately, while the panel is still a child. An empty content makes
        // GetChild throw.
        if (m_SecondContent.GetChild(0) == SecondIcons[0])
        {
            WashPageManager.Instance.gameViewController.Over2();
        }
    }

    /// <summary>
    /// Parks the shown panel under this controller at (2000, 2000) and deactivates it. Only child 0
    /// is moved, because ShowSecondBar adds one panel at a time.
    /// </summary>
    private void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            RectTransform child = m_SecondContent.GetChild(0) as RectTransform;
            child.SetParent(this.transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Takes the second bar's place. After the first bar leaves, mouseRed moves to y 780 from 1.4s
    /// over 0.75s. It then shows the first child of its child 1 and removes BlockLayer.
    /// </summary>
    public void ShowMouseRedBar()
    {
        BlockLayer.Show("BlockLayer2");
        ClearSecondBarContent();
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });

        mouseRed.gameObject.SetActive(true);
        mouseRed.localScale = Vector3.one;

        mouseRed.DOKill();
        mouseRed.DOAnchorPosY(780, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            // mouseRed needs at least two children, and child 1 needs a child; otherwise GetChild
            // throws.
            ShowMouseBar(mouseRed.transform.GetChild(1).GetChild(0).GetComponent<RectTransform>());
            BlockLayer.Remove();
        });
    }

    public void ShowMouseBar(RectTransform bar)
    {
        ClearMouseBarContent();
        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        // Mirrors ShowSecondBar horizontally. The bar starts 30% of its width to the right, e.g. a
        // width of 500 starts at x 150, and eases to 0 over 1s.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);

        // The content width matches the bar, and the content scrolls back to its origin.
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;

        bar.DOKill();


        bar.DOAnchorPosX(0, 1).SetDelay(0.1f).SetEase(Ease.OutBack);
    }
    private void ClearMouseBarContent()
    {
        if (secondContent.childCount > 0)
        {
            RectTransform child = secondContent.GetChild(0) as RectTransform;
            // Parks the bar under mouseRedIconParent, not under this controller.
            child.SetParent(mouseRedIconParent);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// mouseRed slides to x -90 while the first bar returns at 0.9s. Over4 runs at once, before
    /// either tween finishes.
    /// </summary>
    public void HidMouseRedBar()
    {
        BlockLayer.Show("BlockLayer2");
        mouseRed.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        mouseRed.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            mouseRed.gameObject.SetActive(false);
        });

        firstBar.gameObject.SetActive(true);
        firstBar.DOKill();

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
        WashPageManager.Instance.gameViewController.Over4();
    }

    /// <summary>
    /// Each opener passes a popup name, a controller type and the given transform to
    /// BasePopUp.Show.
    /// </summary>
    public void ShowBrushToothPopup(Transform startPos)
    {
        BasePopUp.Show<MakeJuicePopupController>("BrushTeethPopup", startPos);
    }

    public void ShowPopPimpPopup(Transform startPos)
    {
        BasePopUp.Show<MakeJuicePopupController>("PopPimplePopup", startPos);
    }

    public void ShowChooseKifePopup(Transform startPos)
    {
    }

    public void ShowMakeJuicePopup(Transform startPos)
    {
        BasePopUp.Show<MakeJuicePopupController>("MakeJuicePopup", startPos);
    }

    public void ShowHairPopup(Transform startPos)
    {
        BasePopUp.Show<HairPopupController>("HairPopup", startPos);
    }

    public void ShowProgressPopup(Transform btn)
    {
        BasePopUp.Show<CheckListPopup>("MakeupChecklistPopup", btn);
    }
}

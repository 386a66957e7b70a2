/*
 * Drives a two-level tool bar UI with DOTween. ShowUI slides the first bar and its buttons in.
 * ShowSecondBar swaps the first bar for the second bar and parks one SecondIcons group inside the
 * second bar's scroll content, and HideSecondBar reverses this. m_SecondContent holds at most one
 * group at a time, because ClearSecondBarContent moves its first child back out before a new one
 * is added. Each transition shows BlockLayer first and removes it when its last tween completes,
 * so input is blocked while the bars move.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CleanUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform firstBar;
    public RectTransform secondBar;
    /// <summary>
    /// Scroll content under the second bar, found in Awake; the group currently shown is parented
    /// here.
    /// </summary>
    RectTransform m_SecondContent;
    public RectTransform handTip;
    /// <summary>
    /// Looping hand-hint sequence; it is killed before any replacement so only one loop runs at a
    /// time.
    /// </summary>
    Sequence m_HandTipQue;
    public RectTransform[] SecondIcons;
    void Awake()
    {
        // The path is relative to secondBar, so a renamed child in the prefab leaves this null.
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
        firstBar.gameObject.SetActive(false);
        secondBar.gameObject.SetActive(false);
        // Every group starts hidden and is only activated when ShowSecondBar picks it.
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
    /// <summary>
    /// Includes inactive children (true), so tools in hidden groups are unlocked too.
    /// </summary>
    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            var tools = icons.GetComponentsInChildren<ToolIconButton>(true);
            foreach (var item in tools)
            {
                item.Unlock(false);
            }
        }

    }
    /// <summary>
    /// Only BaseTool entries whose shop type is Full_Level are unlocked; other tools on the first
    /// bar keep their state.
    /// </summary>
    public void UnlockLevels()
    {
        var tools = firstBar.GetComponentsInChildren<BaseTool>(true);
        foreach (var item in tools)
        {
            if (item.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                item.Unlock();
            }
        }
    }
    public void HideHandTip()
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(false);
    }
    /// <summary>
    /// Kills any running hint, resets the image to opaque white and moves the hint to startPos.
    /// SetAsLastSibling draws it above its siblings.
    /// </summary>
    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();
        // Each cycle is a 0.2s fade in, a move over `during` seconds, a 0.2s fade out and a 0.2s
        // pause, repeated forever (-1) until HideHandTip kills it.
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    /// <summary>
    /// Run as a coroutine. Child 0 of the first bar is left alone, and at most children 1 to 6 take
    /// part.
    /// </summary>
    public System.Collections.IEnumerator ShowUI(float delay = 0)
    {
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Children are pushed 200 units left first, so they can slide back to where they started
        // once the bar is in place.
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            var pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The bar slides to x = 85 and the coroutine waits until that tween completes.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);
        // Staggered by 0.1s, each child returns +200 over 0.25s with a click sound.
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            yield return new WaitForSeconds(0.1f);
        }
        // Input is unblocked here, before the three top buttons drop to y = -60 at 0, 0.1s and
        // 0.2s.
        BlockLayer.Remove();
        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.2f);
    }

    public void HideFirstBar()
    {
        // Stops any slide-in still running so the two tweens don't fight over the position.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, .4f).SetEase(Ease.InBack).OnComplete(
            ()=> { 
                firstBar.gameObject.SetActive(false);
            }
            );
    }

    public void ShowSecondBar(int index)
    {
        ShowSecondBar(SecondIcons[index]);
    }
    /// <summary>
    /// Timeline: the first bar leaves between 0.4s and 0.8s, the second bar enters between 1.0s and
    /// 1.4s, and then the group drops into place between 1.4s and 2.15s. The sound delays (0.4, 1)
    /// match those tween delays.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");      
        // Frees the content slot, so the new group is its only child.
        ClearSecondBarContent();
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,.4f);
        firstBar.DOAnchorPosX(-90, .4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(
            () =>
            {
                firstBar.gameObject.SetActive(false);
            }
            );
        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);
        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        // Starts half its own height above rest; the tween at the end brings it down to y = 0.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        // Content height is set to the group's height, so the scroll range fits exactly one group.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,1);
        // BlockLayer is removed once the second bar has arrived, even though the group is still
        // dropping.
        secondBar.DOAnchorPosX(85, .4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(
            ()=> {
                BlockLayer.Remove();
            }
            );
        bar.DOKill();
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        // On completion every toggle in the shown group is switched off. allowSwitchOff is set to
        // true for the loop so the ToggleGroup lets all of them be off, then set back.
        secondBar.DOAnchorPosX(-120, .4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(
            () =>
            {
                foreach (Transform bar in m_SecondContent)
                {
                    var toggleGroup = bar.GetComponent<ToggleGroup>();
                    toggleGroup.allowSwitchOff = true;
                    foreach (Transform tool in bar)
                    {
                        tool.GetComponent<Toggle>().isOn = false;
                    }
                    toggleGroup.allowSwitchOff = false;
                }


                secondBar.gameObject.SetActive(false);
                secondBar.Find("CloseBtn").gameObject.SetActive(false);
            }
        );
        firstBar.gameObject.SetActive(true);
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.9f);
        // The first bar starts returning at 0.9s, after the second bar has left at 0.8s.
        // BlockLayer is removed when it arrives.
        firstBar.DOAnchorPosX(85, .4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(
            () => {
                BlockLayer.Remove();
            }
            );

        // Only when the first group in SecondIcons was the one on show does it confirm the cleaner
        // choice with the game view.
        if (m_SecondContent.GetChild(0) == SecondIcons[0])
        {
            CleanPageManager.Instance.gameViewController.OnCleanerConfirmed();
        }
        // These toggles are cleared immediately, before the delayed reset above runs.
        foreach (Transform item in m_SecondContent.GetChild(0).transform)
        {
            item.GetComponent<Toggle>().isOn = false;
        }
        
    }

    /// <summary>
    /// Moves only child 0 back under this controller, parks it far off-screen at (2000, 2000) and
    /// hides it.
    /// </summary>
    void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            var child = m_SecondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }


    public void ShowProgressPopup(Transform btn)
    {
        var pop = BasePopUp.Show<CheckListPopup>("MakeupChecklistPopup",btn);
    }
}

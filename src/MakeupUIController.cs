/*
 * ShowUI is a coroutine that slides the first bar and its tool children in, then drops the top
 * buttons. ShowSecondBar and HideSecondBar swap the first bar for the second, moving one icon set
 * at a time into the scroll content and parking it back under this controller afterwards. Every
 * transition shows a block layer and removes it when its last tween ends. Each bar's tweens are
 * killed before new ones start.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the two sliding tool bars, the top buttons and the looping pointing-hand hint for the
/// makeup game, and opens its popups.
/// </summary>
public class MakeupUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform firstBar;
    public RectTransform secondBar;
    /// <summary>
    /// Found in Awake. It holds at most the one icon set being shown.
    /// </summary>
    RectTransform m_SecondContent;
    public RectTransform handTip;
    /// <summary>
    /// The looping hint. It is killed before each restart, so only one runs at a time.
    /// </summary>
    Sequence m_HandTipQue;
    /// <summary>
    /// Entry 0 is the ointment set; closing the second bar with it confirms the ointment.
    /// </summary>
    public RectTransform[] SecondIcons;

    void Awake()
    {
        // secondBar must have a ScrollBar/Viewport/Content child, or every later use of the
        // content fails.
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

    void UnlockToolIcons(Transform icons)
    {
        // The true flag also finds icons inside inactive sets.
        foreach (var item in icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock(false);
        }
    }

    public void UnlockLevels()
    {
        foreach (var item in firstBar.GetComponentsInChildren<BaseTool>(true))
        {
            // Only first-bar tools whose shop type is Full_Level are unlocked.
            if (item.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                item.Unlock();
            }
        }
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        handTip.SetAsLastSibling();
        // Each cycle fades in over 0.2 s, moves for the given duration, fades out over 0.2 s and
        // waits 0.2 s. It loops forever (-1). With a duration of 1, one cycle takes 1.6 s.
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public IEnumerator ShowUI(float delay = 0)
    {
        // Input stays blocked until every tool has slid back in.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(delay);
        firstBar.gameObject.SetActive(true);
        // Children 1 to 6 start 200 units left and slide back in one by one after the bar.
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            var pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);
        // Same bounds as the first loop, so every child moved left moves back. Child 0 is never
        // shifted.
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            yield return new WaitForSeconds(0.1f);
        }
        // The block is removed before the top buttons drop to y -60, 0.1 s apart.
        BlockLayer.Remove();
        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
    }

    public void ShowSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");
        // Any set left in the content is parked first, so the content only ever holds one set.
        ClearSecondBarContent();
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, .4f);
        // Timeline: the first bar leaves between 0.4 s and 0.8 s, and the second bar arrives
        // between 1 s and 1.4 s, then clears the block. The set then scrolls from half its height
        // (y 75 for a 150-high set) up to 0 between 1.4 s and 2.15 s.
        firstBar.DOAnchorPosX(-90, .4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);
        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        // The content's height is set to the set's height so the scroll view fits it.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1);
        secondBar.DOAnchorPosX(85, .4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
        bar.DOKill();
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        secondBar.DOAnchorPosX(-120, .4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            // The group must allow switch-off while its toggles are reset, or it keeps one on.
            foreach (Transform bar in m_SecondContent)
            {
                // Whatever set is in the content must carry a ToggleGroup, and each of its
                // children a Toggle.
                var toggleGroup = bar.GetComponent<ToggleGroup>();
                toggleGroup.allowSwitchOff = true;
                foreach (Transform tool in bar)
                {
                    tool.GetComponent<Toggle>().isOn = false;
                }
                toggleGroup.allowSwitchOff = false;
            }
            secondBar.gameObject.SetActive(false);
        });
        // The second bar is gone by 0.8 s. The first bar returns from 0.9 s to 1.3 s, and its
        // completion removes the block.
        firstBar.gameObject.SetActive(true);
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(85, .4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
        // Checked right away, while the shown set is still in the content. GetChild(0) needs some
        // set to have been shown first.
        if (m_SecondContent.GetChild(0) == SecondIcons[0])
        {
            MakeupPageManager.Instance.gameViewController.OnCleanerConfirmed();
        }
    }

    void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            var child = m_SecondContent.GetChild(0) as RectTransform;
            // Parked under this controller, moved off screen and hidden, ready for a later
            // ShowSecondBar.
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    public void ShowMagicBottlePopup(Transform startPos)
    {
        BasePopUp.Show<MagicBottlePopupController>("MagicBottlePopup", startPos);
    }

    public void ShowBikePaintPopup(Transform startPos)
    {
        BasePopUp.Show<BikePaintPopupController>("BikePaintPopup", startPos);
    }
}

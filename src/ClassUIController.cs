/*
 * Animates the level's side bars, top buttons and hand hint with DOTween, and opens the level's
 * popups. firstBar slides in to x 85 and out to x −90. ShowSecondBar swaps it for secondBar, whose
 * scroll content holds the given bar, and HideSecondBar swaps back. BlockLayer covers the bar
 * transitions and is removed when their last tween finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class ClassUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;

    public RectTransform firstBar;
    public RectTransform secondBar;
    /// <summary>
    /// Scroll content of secondBar, found in Awake; ShowSecondBar parents its bar here.
    /// </summary>
    private RectTransform m_SecondContent;

    public RectTransform handTip;
    /// <summary>
    /// The running hand-hint loop; it is killed before each new one starts, so only one runs.
    /// </summary>
    private Sequence m_HandTipQue;

    void Awake()
    {
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
        firstBar.gameObject.SetActive(false);
        secondBar.gameObject.SetActive(false);
    }

    public void UnlockToolsAndDecoras()
    {
    }

    /// <summary>
    /// Unlocks every ToolIconButton under icons, inactive ones included; a null icons does nothing.
    /// </summary>
    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            foreach (ToolIconButton icon in icons.GetComponentsInChildren<ToolIconButton>(true))
            {
                icon.Unlock(false);
            }
        }
    }
    /// <summary>
    /// Unlocks only the firstBar tools whose shop type is Full_Level.
    /// </summary>
    public void UnlockLevels()
    {
        foreach (BaseTool tool in firstBar.GetComponentsInChildren<BaseTool>(true))
        {
            if (tool.iapShopType == IapPopUp.IapShopType.Full_Level)
                tool.Unlock();
        }
    }


    public void HideHandTip()
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// One hint cycle is fade in 0.2 s, move over during with OutSine, fade out 0.2 s, pause 0.2 s,
    /// repeated without end. A 1 s move gives a 1.6 s cycle. SetAsLastSibling draws the hint above
    /// its siblings.
    /// </summary>
    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);

        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();

        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    /// <summary>
    /// Intro: after delay, blocks input, shifts children 1 to 6 left by 200 and slides the bar to x
    /// 85. Each child then returns by 200 at 0.1 s steps, input is unblocked, and the three top
    /// buttons drop to y −60 at 0.1 s steps.
    /// </summary>
    public IEnumerator ShowUI(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Child 0 stays put and at most six children move; with ten children, only indices 1 to 6
        // move.
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            Vector2 pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }

        yield return new WaitForSeconds(0.4f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Waits for this tween, so the children pop out only after the bar arrives.
        yield return firstBar.DOAnchorPosX(85f, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            yield return new WaitForSeconds(0.1f);
        }

        BlockLayer.Remove();

        yield return new WaitForSeconds(0.25f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
    }

    public void HideFirstBar()
    {
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90f, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Activated first so the tween is visible; it arrives 1.3 s after the call.
    /// </summary>
    public void ShowFirstBar()
    {
        firstBar.gameObject.SetActive(true);

        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(85f, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
        {
        });
    }

    /// <summary>
    /// Timings: the first bar leaves from 0.4 to 0.8 s, and the second bar arrives from 1.0 to 1.4
    /// s, lifting the block. The given bar then drops to y 0 from 1.4 to 2.15 s.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");
        ClearSecondBarContent();

        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        firstBar.DOAnchorPosX(-90f, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });

        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);
        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        // Starts raised by half its height; a bar 300 tall starts at y 150.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        // Content height matches the bar, and the scroll position is reset to zero.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1);
        secondBar.DOAnchorPosX(85f, 0.4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
        bar.DOKill();
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Reverse of ShowSecondBar; the block lifts when the first bar arrives, 1.3 s after the call.
    /// </summary>
    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        secondBar.DOAnchorPosX(-120f, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            secondBar.gameObject.SetActive(false);
        });

        firstBar.gameObject.SetActive(true);
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(85f, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
    }

    /// <summary>
    /// Only the first child moves back under this object. It is parked at (2000, 2000) and hidden
    /// so a later ShowSecondBar can reuse it.
    /// </summary>
    private void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            RectTransform child = m_SecondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the popup so the caller can subscribe to its OnFinished event.
    /// </summary>
    public JigsawSecondPopController ShowClassPopup(Transform btn)
    {
        return PelriVik.BasePopUp.Show<JigsawSecondPopController>("ClassPopup", btn);
    }

    public JigsawSecondPopController ShowDNAPopup(Transform btn)
    {
        return PelriVik.BasePopUp.Show<JigsawSecondPopController>("JigsawDNAPopup", btn);
    }


    public void ShowClearnPopup(Transform btn)
    {
        PelriVik.BasePopUp.Show<KillPopupController>("KillPopup", btn);
    }

    public void ShowProgressPopup(Transform btn)
    {
    }
}

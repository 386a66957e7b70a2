/*
 * Drives the swim page's tool bars and top buttons with DOTween tweens. Awake hides both bars and
 * every icon set. ShowUI slides the first bar and the top buttons in. ShowSecondBar moves one icon
 * set into the second bar's scroll content, replacing the set shown before, and HideSecondBar
 * reverses this and resets its toggles. Each transition shows BlockLayer at its start and removes
 * it once most of its motion is done, so taps are blocked while bars move. The looping hand tip is
 * kept in m_HandTipQue so it can be killed before it restarts.
 */
using DG.Tweening;
using MyGUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SwimUIController : MonoBehaviour
{
    public RectTransform btnHome;           // 主页按钮
    public RectTransform btnStore;          // 商店按钮
    public RectTransform btnMoregame;       // 更多按钮 
    public RectTransform firstBar;          // 第一层工具前缀
    public RectTransform secondBar;         // 第二层工具条
    /// <summary>
    /// Found in Awake by a fixed path under secondBar; ShowSecondBar parents the shown icon set
    /// here, and HideSecondBar reads it back.
    /// </summary>
    private RectTransform m_SecondContent;  // 第二层工具条 Content
    public RectTransform[] SecondIcons;     // 第二层工具预备
    public RectTransform handTip;           // 手势提示

    private Sequence m_HandTipQue;          // 手势提示动画


    void Awake()
    {
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
        /// 隐藏二级菜单方便编辑
        firstBar.gameObject.SetActive(false);
        secondBar.gameObject.SetActive(false);
        // Every icon set starts hidden; ShowSecondBar activates only the one it shows.
        foreach (var item in SecondIcons) item.gameObject.SetActive(false);
    }

    /// 解锁工具和装饰（效果演示解锁）
    public void UnlockToolsAndDecoras()
    {
        foreach (var item in SecondIcons)
            UnlockToolIcons(item);
    }
    /// <summary>
    /// Inactive children are included, so icons in hidden sets are unlocked too; a null Transform
    /// is skipped by Unity's bool check.
    /// </summary>
    private void UnlockToolIcons(Transform icons)
    {
        if (icons)
            foreach (var tool in icons.GetComponentsInChildren<ToolIconButton>(true))
                tool.Unlock(false);
    }

    /// 解锁所有关卡
    public void UnlockLevels()
    {
        // Only tools whose shop type is Full_Level are unlocked; other first-bar tools keep their
        // state.
        foreach (var tool in firstBar.GetComponentsInChildren<BaseTool>(true))
        {
            if (tool.iapShopType == IapPopUp.IapShopType.Full_Level)
                tool.Unlock();
        }
    }


    /// <summary>
    /// 隐藏手势提示
    /// </summary>
    public void HideHandTip()
    {
        // Kill(false) stops the loop without jumping the tip to its end state.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示手势提示
    /// </summary>
    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // Restores full alpha, because a killed loop can leave the image faded to 0.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        // As last sibling it draws above the other children of its parent.
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during, false).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // One cycle fades in for 0.2 s, moves for `during`, fades out for 0.2 s and pauses 0.2 s,
        // then restarts at startPos without end. With during = 1 a cycle lasts 1.6 s.
        m_HandTipQue.SetLoops(-1, LoopType.Restart);
        m_HandTipQue.Play();
    }

    /// <summary>
    /// 显示页面UI
    /// </summary>
    public IEnumerator ShowUI(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        BlockLayer.Show("BlockLayer2");
        /// 显示工具前缀
        firstBar.gameObject.SetActive(true);
        // Children 1 to 6 are treated as tool buttons, and child 0 is skipped. Each is pushed 200
        // left so it can fly back out after the bar lands.
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform tool = firstBar.GetChild(i) as RectTransform;
            Vector2 pos = tool.anchoredPosition;
            pos.x -= 200;
            tool.anchoredPosition = pos;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
        // Waits on the tween itself, so the buttons only fly out once the bar has finished sliding
        // in.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);

        /// 展示飞出
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            // Returns each button to its original x. Starts are 0.1 s apart, which staggers the
            // fly-out.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
            yield return new WaitForSeconds(0.1f);
        }
        // The block is lifted before the top buttons drop, so they can be pressed while still
        // moving.
        BlockLayer.Remove(0f);
        yield return new WaitForSeconds(0.25f);

        /// 主页信息面板显示
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
        // The three buttons drop to y = -60, started 0.1 s apart. The second sound's 0.2 s delay
        // matches the last one.
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
    }

    /// <summary>
    /// 隐藏第一层按钮
    /// </summary>
    public void HideFirstBar()
    {
        // Stops any running bar tween, such as ShowUI's slide-in, so it cannot fight this
        // slide-out.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
        firstBar.DOAnchorPosX(-90, 0.4f)
            .SetEase(Ease.InBack)
            .OnComplete(() => firstBar.gameObject.SetActive(false));
    }

    /// <summary>
    /// 显示第二层工具条
    /// </summary>
    public void ShowSecondBar(int index)
    {
        ShowSecondBar(SecondIcons[index]);
    }
    /// <summary>
    /// Timeline: the first bar leaves from 0.4 to 0.8 s, the second bar enters from 1.0 to 1.4 s
    /// and then lifts the block, and the icon set drops into place from 1.4 to 2.15 s.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        Debug.Log("ShowSecondBar");

        BlockLayer.Show("BlockLayer2");
        // 设置显示的工具条
        ClearSecondBarContent();

        // 隐藏第一层按钮
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
        firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack)
           .OnComplete(() => firstBar.gameObject.SetActive(false));

        // 显示第二层工具条
        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);
        // The set is reparented into Content, its scale reset, and placed half its height up so
        // the later tween to y = 0 slides it down.
        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        // Content height is matched to the set so the scroll view fits it exactly.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 1f);
        secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1).SetEase(Ease.OutBack)
            .OnComplete(() => BlockLayer.Remove(0f));

        bar.DOKill();
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }




    /// <summary>
    /// 隐藏第二层工具条
    /// </summary>
    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
        secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack)
           .OnComplete(() =>
           {
               // A ToggleGroup without allowSwitchOff keeps one toggle on, so it is enabled
               // briefly to clear all toggles. Each Content child needs a ToggleGroup and each of
               // its children a Toggle.
               foreach (Transform bar in m_SecondContent)
               {
                   ToggleGroup toggleGroup = bar.GetComponent<ToggleGroup>();
                   toggleGroup.allowSwitchOff = true;
                   foreach (Transform tool in bar) tool.GetComponent<Toggle>().isOn = false;
                   toggleGroup.allowSwitchOff = false;

               }
               secondBar.gameObject.SetActive(false);
               secondBar.Find("CloseBtn").gameObject.SetActive(false);
           });
        // 显示第一层工具集
        firstBar.gameObject.SetActive(true);
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.9f);
        firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack)
            .OnComplete(() => BlockLayer.Remove(0f));
        // Closing the first of SecondIcons tells the game view the cleaner step is confirmed.
        // GetChild(0) throws if Content is empty.
        if (m_SecondContent.GetChild(0) == SecondIcons[0])
        {
            SwimPageManager.Instance.gameViewController.OnCleanerConfirmed();
        }
        // Clears the shown set's toggles at once, ahead of the fuller reset in the delayed
        // callback.
        foreach (Transform tool in m_SecondContent.GetChild(0).transform)
        {
            tool.GetComponent<Toggle>().isOn = false;
        }
    }

    /// <summary>
    /// Moves only the first Content child back under this object, parks it at (2000, 2000) and
    /// hides it, so Content is expected to hold one set.
    /// </summary>
    private void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            RectTransform first = m_SecondContent.GetChild(0) as RectTransform;
            first.SetParent(transform);
            first.anchoredPosition = new Vector2(2000, 2000);
            first.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示添加工具UI
    /// </summary>
    public void ShowDIYPopup(Transform startPos)
    {
        // Opens the AddSwimPopup with a null argument.
        BasePopUp.Show<AddSwimPopupController>("AddSwimPopup", null);
    }

    /// <summary>
    /// 显示进度板UI
    /// </summary>
    public void ShowProgressPopup(Transform btn)
    {
        // Passes the pressed button's Transform on to the checklist popup.
        BasePopUp.Show<CheckListPopup>("MakeupChecklistPopup", btn);
    }
}

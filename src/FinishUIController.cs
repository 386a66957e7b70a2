/*
 * Animates the finish screen's buttons and a looping hand hint. ShowUI waits its delay plus 0.25
 * seconds, then drops the store, home and more-games buttons to y = -60 with 0.1 second staggers
 * and two swing sounds. ShowHandTip and HideHandTip share one DOTween sequence and kill the
 * previous one first.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class FinishUIController : MonoBehaviour
{
	public RectTransform btnHome;
	public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform handTip;

    /// <summary>
    /// The current hand-hint sequence loops forever once started, so it is killed before it is
    /// replaced or hidden.
    /// </summary>
    Sequence m_HandTipQue;
    void Awake()
	{

	}
    public void HideHandTip()
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);
        handTip.GetComponentInChildren<UnityEngine.UI.Image>().color = Color.white;
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();

        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<UnityEngine.UI.Image>().DOFade(1, 0.2f));
        // One loop lasts 0.2 + during + 0.2 + 0.2 seconds, e.g. 1.6 seconds for during = 1.
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<UnityEngine.UI.Image>().DOFade(0f, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }
    public IEnumerator ShowUI(float delay = 0f)
	{
		yield return new WaitForSeconds(delay);

		yield return new WaitForSeconds(0.25f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
		btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
    }

}

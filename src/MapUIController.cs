using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The map's top buttons: out of view at first, they slide in like the level pages' buttons.
/// </summary>
public class MapUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;

    public void Init()
    {
        Hide(btnHome);
        Hide(btnStore);
        Hide(btnMoregame);
    }

    void Hide(RectTransform button)
    {
        button.anchoredPosition = new Vector2(button.anchoredPosition.x, 100);
    }

    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
    }
}

/*
 * Tapping the logo plays a logo music clip and sound and runs a squash-and-stretch scale around
 * m_sc.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class LogoController : MonoBehaviour, IPointerClickHandler
{

    float m_sc;
    void Start()
    {
        m_sc = 1;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The component stays disabled until the sequence completes, so further clicks are ignored
        // meanwhile.
        enabled = false;
        AudioManager.Instance.PlayMusic("Home/femalelogo0011", 1f, false, true);
        Sequence s = DOTween.Sequence();
        // Scale goes 1.05×0.95, then 0.95×1.05, then back to 1×1, over 0.15 + 0.2 + 0.15 = 0.5 s.
        s.Append(transform.DOScale(new Vector3(m_sc + 0.05f, m_sc - 0.05f, 1), 0.15f));
        s.Append(transform.DOScale(new Vector3(m_sc - 0.05f, m_sc + 0.05f, 1), 0.2f));
        s.Append(transform.DOScale(new Vector3(m_sc, m_sc, 1), 0.15f));
        s.Play();
        s.OnComplete(() => { enabled = true; });

        AudioManager.Instance.PlaySoundEffect("Home/logo", 1f, 0f);
    }

}

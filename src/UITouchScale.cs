/*
 * Shrinks the element to 90% of its scale over 0.1 s on press and tweens it back on release. The
 * shrink happens even while BaseTool.IsToolLocked reports it locked; only the two events are held
 * back then.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A touchable element that shrinks a little while pressed: onTouchDown on press, onTouchClick on
/// a tap.
/// </summary>
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public UnityEvent onTouchDown = new UnityEvent();
    public UnityEvent onTouchClick = new UnityEvent();

    private Vector3 _scale;

    public void OnPointerDown(PointerEventData eventData)
    {
        // Captured afresh on each press, and OnPointerUp returns to this value.
        _scale = transform.localScale;
        transform.DOScale(_scale * 0.9f, 0.1f);
        if (!BaseTool.IsToolLocked(this))
        {
            onTouchDown.Invoke();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.DOScale(_scale, 0.1f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!BaseTool.IsToolLocked(this))
        {
            onTouchClick.Invoke();
        }
    }
}

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Raises onDown when the pointer is pressed over this sprite's collider.
/// </summary>
public class SpriteTouch : MonoBehaviour, IPointerDownHandler
{
    public UnityEvent onDown = new UnityEvent();

    public void OnPointerDown(PointerEventData eventData)
    {
        onDown.Invoke();
    }
}

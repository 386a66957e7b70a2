using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Moves a tool with the pointer while it is dragged and sends it back to where the drag began
/// when the drag ends or BackPosition is called.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform triggerPos;
    public float backDuring = 0.5f;

    public event Action<UGUIDrag, PointerEventData> OnPrevBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
    public event Action<UGUIDrag> OnTweenOverAction;

    private bool _dragEnable = true;
    private bool _isDragging;
    private bool _isPressed;
    private Vector3 _startPosition;
    private Vector3 _offset;
    private Tween _backTween;

    /// <summary>
    /// True while the tool follows the pointer.
    /// </summary>
    public bool isDragging
    {
        get { return _isDragging; }
    }

    /// <summary>
    /// Turning dragging off lets go of the tool at once; it follows the pointer again only from the
    /// next drag.
    /// </summary>
    public bool dragEnable
    {
        get { return _dragEnable; }
        set
        {
            _dragEnable = value;
            if (!value)
            {
                _isDragging = false;
            }
        }
    }

    void Awake()
    {
        if (triggerPos == null)
        {
            triggerPos = transform;
        }
        _startPosition = transform.localPosition;
    }

    void OnDisable()
    {
        _isDragging = false;
        _isPressed = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (OnPrevBeginDragAction != null)
        {
            OnPrevBeginDragAction(this, eventData);
        }
        if (!CanBeginDrag())
        {
            return;
        }
        // A tool caught on its way back keeps the place it came from.
        if (_backTween != null)
        {
            _backTween.Kill();
            _backTween = null;
        }
        else
        {
            _startPosition = transform.localPosition;
        }
        _offset = transform.position - ScreenToWorld(eventData.position);
        _isPressed = true;
        _isDragging = true;
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_isDragging)
        {
            return;
        }
        Vector3 position = ScreenToWorld(eventData.position) + _offset;
        position.z = transform.position.z;
        transform.position = position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_isPressed)
        {
            return;
        }
        bool wasDragging = _isDragging;
        _isPressed = false;
        _isDragging = false;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this, eventData);
        }
        if (wasDragging)
        {
            BackPosition();
        }
    }

    /// <summary>
    /// Tweens the tool back to where its drag began over backDuring seconds, then raises
    /// OnTweenOverAction. The tool stops following the pointer.
    /// </summary>
    public void BackPosition()
    {
        _isDragging = false;
        _backTween.Kill();
        _backTween = transform.DOLocalMove(_startPosition, backDuring).OnComplete(OnBackOver);
    }

    private void OnBackOver()
    {
        _backTween = null;
        if (OnTweenOverAction != null)
        {
            OnTweenOverAction(this);
        }
    }

    private bool CanBeginDrag()
    {
        if (!_dragEnable || BaseTool.IsToolLocked(this))
        {
            return false;
        }
        UIToolCompleteCheck check = GetComponent<UIToolCompleteCheck>();
        return check == null || check.CanDrag();
    }

    private static Vector3 ScreenToWorld(Vector2 screenPosition)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
    }
}

using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a sprite that has a collider with the mouse: pressing over the collider picks it up, it
/// follows the mouse until the button is released.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    /// <summary>
    /// When set, a press over a UI element does not pick the sprite up.
    /// </summary>
    public bool dragCheckUGUI = true;
    /// <summary>
    /// Added to z while dragged, so the sprite lies in front of the others.
    /// </summary>
    public float dragOffsetZ;
    /// <summary>
    /// When set, the sprite's origin (plus dragOffset) sits on the mouse; otherwise it keeps the
    /// offset from where it was picked up.
    /// </summary>
    public bool isDragOriginPoint;
    public Vector2 dragOffset;
    public SpriteRenderer spriteRender;

    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    /// <summary>
    /// One sprite at a time: the one picked up first.
    /// </summary>
    private static SpriteDrag _dragging;
    private Collider2D _collider;
    private Vector3 _offset;
    private float _z;

    void Awake()
    {
        spriteRender = GetComponent<SpriteRenderer>();
        _collider = GetComponent<Collider2D>();
    }

    void Update()
    {
        if (_dragging == null && Input.GetMouseButtonDown(0) && IsUnderMouse())
        {
            BeginDrag();
        }
        if (_dragging != this)
        {
            return;
        }
        if (Input.GetMouseButton(0))
        {
            Drag();
        }
        else
        {
            EndDrag();
        }
    }

    private bool IsUnderMouse()
    {
        if (dragCheckUGUI && EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            return false;
        }
        Collider2D[] colliders = Physics2D.OverlapPointAll(MouseWorld());
        return Array.IndexOf(colliders, _collider) >= 0;
    }

    private void BeginDrag()
    {
        _dragging = this;
        _z = transform.position.z;
        _offset = isDragOriginPoint ? (Vector3)dragOffset : transform.position - MouseWorld();
    }

    private void Drag()
    {
        Vector3 position = MouseWorld() + _offset;
        position.z = _z + dragOffsetZ;
        transform.position = position;
        if (OnDragAction != null)
        {
            OnDragAction(this);
        }
    }

    private void EndDrag()
    {
        _dragging = null;
        Vector3 position = transform.position;
        position.z = _z;
        transform.position = position;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
    }

    private static Vector3 MouseWorld()
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        world.z = 0;
        return world;
    }
}

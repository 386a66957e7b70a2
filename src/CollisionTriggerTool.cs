using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A drag tool that works on its targets: while it is dragged, every frame its trigger point is
/// over one of them it raises onHover with currentCollider set to that target.
/// </summary>
public class CollisionTriggerTool : MonoBehaviour
{
    [Serializable]
    public class ToolEvent : UnityEvent<CollisionTriggerTool>
    {
    }

    public List<Collider2D> targets = new List<Collider2D>();
    public GameObject[] draggingTips = new GameObject[0];
    public string hoverSound;
    /// <summary>
    /// Raise onHover only once in each drag (tools whose hover opens a popup).
    /// </summary>
    public bool hoverOnce;

    public ToolEvent onHover = new ToolEvent();
    public ToolEvent onTouchBegin = new ToolEvent();
    public ToolEvent onTouchEnd = new ToolEvent();

    [HideInInspector]
    public Collider2D currentCollider;

    private UGUIDrag _drager;
    private int _totalColliderCount;
    private bool _hovered;
    private float _hoverSoundEnd;

    public UGUIDrag drager
    {
        get
        {
            if (_drager == null)
            {
                _drager = GetComponent<UGUIDrag>();
            }
            return _drager;
        }
    }

    public int targetColliderCount
    {
        get { return targets.Count; }
    }

    public int totalColliderCount
    {
        get { return _totalColliderCount; }
    }

    void Start()
    {
        _totalColliderCount = targets.Count;
        drager.OnBeginDragAction += OnBeginDrag;
        drager.OnEndDragAction += OnEndDrag;
    }

    void Update()
    {
        if (!drager.isDragging || (hoverOnce && _hovered))
        {
            return;
        }
        Collider2D target = FindTarget();
        if (target == null)
        {
            return;
        }
        currentCollider = target;
        _hovered = true;
        PlayHoverSound();
        onHover.Invoke(this);
    }

    private Collider2D FindTarget()
    {
        Collider2D[] colliders = Physics2D.OverlapPointAll(drager.triggerPos.position);
        foreach (Collider2D c in colliders)
        {
            if (targets.Contains(c))
            {
                return c;
            }
        }
        return null;
    }

    private void OnBeginDrag(UGUIDrag drag, PointerEventData eventData)
    {
        _hovered = false;
        SetTipsActive(true);
        SendToTargets("ShowArrow");
        onTouchBegin.Invoke(this);
    }

    private void OnEndDrag(UGUIDrag drag, PointerEventData eventData)
    {
        SetTipsActive(false);
        SendToTargets("HideArrow");
        onTouchEnd.Invoke(this);
    }

    private void SetTipsActive(bool active)
    {
        foreach (GameObject tip in draggingTips)
        {
            tip.SetActive(active);
        }
    }

    private void SendToTargets(string message)
    {
        foreach (Collider2D target in targets)
        {
            // KillPopup destroys the targets it kills without removing them.
            if (target != null)
            {
                target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void PlayHoverSound()
    {
        if (string.IsNullOrEmpty(hoverSound) || Time.time < _hoverSoundEnd)
        {
            return;
        }
        _hoverSoundEnd = Time.time + AudioManager.Instance.PlaySoundEffect(hoverSound);
    }

    public void StopSounds()
    {
        if (string.IsNullOrEmpty(hoverSound))
        {
            return;
        }
        AudioManager.Instance.StopSoundEffect(hoverSound);
        _hoverSoundEnd = 0;
    }

    public void SetDragEnable(bool enable)
    {
        drager.dragEnable = enable;
    }

    /// <summary>
    /// Lets the tool be picked up again (or not) from the next touch.
    /// </summary>
    public void SetTouchEnable(bool enable)
    {
        SetDragEnable(enable);
    }

    public void RemoveCurrentCollider(Action allRemoved, bool disable)
    {
        RemoveTargetCollider(currentCollider, allRemoved, disable);
    }

    /// <summary>
    /// Drops one target (switching its collider off when disable is set) and calls allRemoved
    /// when it was the last one. Its arrow goes now, as the drag's end no longer reaches it.
    /// </summary>
    public void RemoveTargetCollider(Collider2D target, Action allRemoved, bool disable)
    {
        target.SendMessage("HideArrow", SendMessageOptions.DontRequireReceiver);
        targets.Remove(target);
        if (disable)
        {
            target.enabled = false;
        }
        if (target == currentCollider)
        {
            currentCollider = null;
        }
        if (targets.Count == 0)
        {
            allRemoved();
        }
    }
}

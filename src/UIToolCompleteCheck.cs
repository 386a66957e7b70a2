using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One tool of a level view: it works only while touchEnable is on, and is Complete once the view
/// sends it "OnComplete". A click tool raises onClick on a tap instead of being dragged.
/// </summary>
public class UIToolCompleteCheck : MonoBehaviour, IPointerClickHandler
{
    public bool touchEnable;
    public bool clickTool;
    public CollisionTriggerTool.ToolEvent onClick = new CollisionTriggerTool.ToolEvent();

    private bool _complete;

    public bool Complete
    {
        get { return _complete; }
    }

    public void SetTouchEnable(bool enable)
    {
        touchEnable = enable;
    }

    public bool CanDrag()
    {
        return touchEnable && !clickTool;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (touchEnable && clickTool && !BaseTool.IsToolLocked(this))
        {
            onClick.Invoke(GetComponent<CollisionTriggerTool>());
        }
    }

    void OnComplete()
    {
        _complete = true;
    }
}

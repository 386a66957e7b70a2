// Stand-in for the Unity engine (UnityEngine.EventSystems): plain replacement so the game's scripts run on this machine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        public bool IsPointerOverGameObject()
        {
            List<RaycastResult> hits = new List<RaycastResult>();
            // Unity answers this from the input module's last pointer data; this stub instead
            // raycasts afresh at the current mouse position.
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, hits);
            return hits.Count > 0;
        }

        static void Collect(Transform t, List<Graphic> found)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(t.GetComponents<Graphic>().Where(g => g.enabled && g.raycastTarget));
            foreach (Transform c in t.children)
            {
                Collect(c, found);
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            List<Graphic> all = new List<Graphic>();
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (!g.destroyed && g.transform.parent == null)
                {
                    Collect(g.transform, all);
                }
            }
            Vector3 world = Camera.main.ScreenToWorldPoint(eventData.position);
            for (int i = all.Count - 1; i >= 0; i--)
            {
                RectTransform r = all[i].rectTransform;
                if (r == null)
                {
                    continue;
                }
                Vector3 local = r.InverseTransformPoint(world);
                if (r.rect.Contains(local))
                {
                    raycastResults.Add(new RaycastResult { gameObject = r.gameObject });
                }
            }
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The argument is ignored in this stub, unlike Unity, which keeps the event system for
        /// selectedObject and currentInputModule.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        /// <summary>
        /// Read-only and only Left exists here, unlike Unity, where button is settable and Right
        /// and Middle exist.
        /// </summary>
        public InputButton button { get; }
    }
}

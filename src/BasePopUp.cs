using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace PelriVik
{
    /// <summary>
    /// Base of every popup: opens under the current page, grows out of the button that opened it
    /// and shrinks away on Close.
    /// </summary>
    public class BasePopUp : MonoBehaviour
    {
        public RectTransform container;
        protected BaseView checkViewLoaded;
        Transform m_StartPos;

        /// <summary>
        /// Returns null when the prefab's popup is not a T.
        /// </summary>
        public static T Show<T>(string prefab, Transform startPos = null) where T : BasePopUp
        {
            var go = Instantiate(Resources.Load<GameObject>(prefab), GamePageManager.gamePageInstance.transform);
            var popup = go.GetComponent<BasePopUp>();
            popup.m_StartPos = startPos;
            return popup as T;
        }

        protected virtual IEnumerator Start()
        {
            while (checkViewLoaded != null && !checkViewLoaded.isPreloaded)
            {
                yield return null;
            }
            OnStart();
            yield return Grow();
            OnShow();
            if (UnlockManager.instance.GetUnlockAllContent())
            {
                OnUnlockContents();
            }
        }

        IEnumerator Grow()
        {
            Vector3 pos = container.position;
            if (m_StartPos)
            {
                container.position = m_StartPos.position;
            }
            container.localScale = Vector3.zero;
            container.DOMove(pos, 0.3f);
            yield return container.DOScale(1, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
        }

        /// <summary>
        /// OnClose runs after the hide animation, so callers may still set state right after
        /// calling Close.
        /// </summary>
        public void Close()
        {
            StartCoroutine(Shrink());
        }

        IEnumerator Shrink()
        {
            if (m_StartPos)
            {
                container.DOMove(m_StartPos.position, 0.3f);
            }
            yield return container.DOScale(0, 0.3f).SetEase(Ease.InBack).WaitForCompletion();
            OnClose();
            Destroy(gameObject);
        }

        protected void UnlockToolIcons(Transform icons)
        {
            foreach (var item in icons.GetComponentsInChildren<ToolIconButton>(true))
            {
                item.Unlock(false);
            }
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnUnlockContents()
        {
        }

        protected virtual void OnClose()
        {
        }
    }
}

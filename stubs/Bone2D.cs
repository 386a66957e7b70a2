// Replacement for the Bone2D bone-animation plug-in: an armature plays its Animator's states, a slot shows one display.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Bone2D
{
    public class Armature : MonoBehaviour
    {
        public string[] anims;
        float m_AnimIndex;

        public Animator animator
        {
            get { return GetComponent<Animator>(); }
        }

        // Setting it plays the state anims[(int)value].
        public float animIndex
        {
            get { return m_AnimIndex; }
            set
            {
                m_AnimIndex = value;
                animator.Play(anims[(int)value]);
            }
        }

        public void PlayAnimationByIndex(int index, Action onComplete = null)
        {
            animIndex = index;
            if (onComplete != null)
            {
                StartCoroutine(CallBackAfter(animator.GetCurrentAnimatorStateInfo(0).length, onComplete));
            }
        }

        IEnumerator CallBackAfter(float seconds, Action onComplete)
        {
            yield return new WaitForSeconds(seconds);
            onComplete();
        }
    }

    // The slot's displays are its children; displayIndex shows one of them (-1 none).
    public class Slot : MonoBehaviour
    {
        public Color color = Color.white;
        int m_DisplayIndex;

        public int displayIndex
        {
            get { return m_DisplayIndex; }
            set
            {
                m_DisplayIndex = value;
                UpdateCurrentDisplay();
            }
        }

        public void UpdateCurrentDisplay()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(i == m_DisplayIndex);
            }
        }

        void Update()
        {
            if (m_DisplayIndex < 0 || m_DisplayIndex >= transform.childCount)
            {
                return;
            }
            Transform display = transform.GetChild(m_DisplayIndex);
            SpriteRenderer sprite = display.GetComponent<SpriteRenderer>();
            if (sprite != null)
            {
                sprite.color = color;
            }
            Image image = display.GetComponent<Image>();
            if (image != null)
            {
                image.color = color;
            }
        }
    }
}

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The lock of an icon in a second bar or popup. While locked, the icon's Button or Toggle is
/// switched off and a tap offers the product that unlocks it.
/// </summary>
public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.All_Content;
    [SerializeField]
    bool locked;
    // Shown while the icon is locked.
    public GameObject lockIcon;

    void Awake()
    {
        if (locked && UnlockManager.instance.IsUnlocked(iapShopType))
        {
            locked = false;
        }
        Apply();
    }

    /// <summary>
    /// Every caller unlocks without the effect (playEffect false): the lock goes at once.
    /// </summary>
    public void Unlock(bool playEffect)
    {
        locked = false;
        Apply();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (locked)
        {
            IapPopUp.Show(iapShopType);
        }
    }

    void Apply()
    {
        SetInteractable(!locked);
        if (lockIcon)
        {
            lockIcon.SetActive(locked);
        }
    }

    void SetInteractable(bool on)
    {
        Button button = GetComponent<Button>();
        if (button)
        {
            button.enabled = on;
        }
        Toggle toggle = GetComponent<Toggle>();
        if (toggle)
        {
            toggle.enabled = on;
        }
    }
}

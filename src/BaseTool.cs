using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The lock of a tool in a level's tool bar. A locked tool does not work (the drag and click
/// components ask IsLocked); touching it offers the product that unlocks it.
/// </summary>
public class BaseTool : MonoBehaviour, IPointerDownHandler
{
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Level;
    [SerializeField]
    bool locked;
    // Shown while the tool is locked.
    public GameObject lockIcon;

    public bool IsLocked
    {
        get { return locked; }
    }

    /// <summary>
    /// Whether the tool that part belongs to is locked; a tool without a lock never is.
    /// </summary>
    public static bool IsToolLocked(Component part)
    {
        BaseTool lockTool = part.GetComponent<BaseTool>();
        return lockTool != null && lockTool.IsLocked;
    }

    void Start()
    {
        if (locked && UnlockManager.instance.IsUnlocked(iapShopType))
        {
            Unlock();
        }
        if (lockIcon)
        {
            lockIcon.SetActive(locked);
        }
    }

    public void Unlock()
    {
        locked = false;
        if (lockIcon)
        {
            lockIcon.SetActive(false);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (locked)
        {
            IapPopUp.Show(iapShopType);
        }
    }
}

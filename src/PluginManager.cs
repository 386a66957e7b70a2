using UnityEngine;

/// <summary>
/// The bridge to the store service: it asks the store to buy and restore, and hands each purchase
/// the store reports to UnlockManager, the open page and the open IapPopUp.
/// </summary>
public class PluginManager : MonoBehaviour
{
    static PluginManager instance;

    public static PluginManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("PluginManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PluginManager>();
                Store.OnPurchased += instance.OnPurchased;
            }
            return instance;
        }
    }

    public bool IsAdRemovedByIAP
    {
        get { return UnlockManager.instance.GetUnlockNoAds(); }
    }

    public void Buy(string productId)
    {
        Store.Buy(productId);
    }

    public void RestorePurchases()
    {
        Store.Restore();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    void OnPurchased(string productId)
    {
        UnlockManager.instance.SetBought(productId);
        if (GamePageManager.gamePageInstance != null)
        {
            GamePageManager.gamePageInstance.OnPurchased(productId);
        }
        if (IapPopUp.Instance != null)
        {
            IapPopUp.Instance.OnPurchased();
        }
    }
}

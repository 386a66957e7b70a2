using UnityEngine;

/// <summary>
/// What has been bought and how far the player has got, kept in PlayerPrefs. Purchases are saved
/// only when the store reports them (through PluginManager).
/// </summary>
public class UnlockManager
{
    // Product ids; the launch page replaces them with the ids of the store in use.
    public static string full_version = "full_version";
    public static string all_content = "all_content";
    public static string all_level = "all_level";
    public static string no_ads = "no_ads";

    static UnlockManager _instance;

    public static UnlockManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UnlockManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Asks the store for earlier purchases; each one it reports is saved as bought.
    /// </summary>
    public void Init()
    {
        PluginManager.Instance.RestorePurchases();
    }

    public bool GetUnlockFullVersion()
    {
        return IsBought(full_version);
    }

    public bool GetUnlockAllContent()
    {
        return IsBought(all_content) || GetUnlockFullVersion();
    }

    public bool GetUnlockAllLevel()
    {
        return IsBought(all_level) || GetUnlockFullVersion();
    }

    public bool GetUnlockNoAds()
    {
        return IsBought(no_ads) || GetUnlockFullVersion();
    }

    public bool IsUnlocked(IapPopUp.IapShopType type)
    {
        return IsBought(GetProductId(type)) || GetUnlockFullVersion();
    }

    public string GetProductId(IapPopUp.IapShopType type)
    {
        switch (type)
        {
            case IapPopUp.IapShopType.Full_Version:
                return full_version;
            case IapPopUp.IapShopType.All_Content:
                return all_content;
            case IapPopUp.IapShopType.Full_Level:
                return all_level;
            default:
                return no_ads;
        }
    }

    public void SetBought(string productId)
    {
        PlayerPrefs.SetInt("iap_" + productId, 1);
        PlayerPrefs.Save();
    }

    bool IsBought(string productId)
    {
        return PlayerPrefs.GetInt("iap_" + productId, 0) == 1;
    }

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("map_level", 1);
    }

    public void SetMapLevel(int level)
    {
        PlayerPrefs.SetInt("map_level", level);
        PlayerPrefs.Save();
    }

    public void ResetMapLevel()
    {
        SetMapLevel(1);
    }

    public void SaveLvCompleteCount()
    {
        PlayerPrefs.SetInt("level_complete_count", GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }

    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt("level_complete_count", 0);
    }

    public bool GetRateused()
    {
        return PlayerPrefs.GetInt("rate_used", 0) == 1;
    }

    public void SetRateused()
    {
        PlayerPrefs.SetInt("rate_used", 1);
        PlayerPrefs.Save();
    }
}

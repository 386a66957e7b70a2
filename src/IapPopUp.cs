using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers one product and buys it through the store. When the store reports the purchase it
/// closes and calls back.
/// </summary>
public class IapPopUp : BasePopUp
{
    public enum IapShopType
    {
        Full_Version,
        All_Content,
        Full_Level,
        No_Ads
    }

    public static IapPopUp Instance;

    public Text txtInfo;

    IapShopType m_ShopType;
    Action m_Bought;
    bool m_IsBought;

    /// <summary>
    /// While an offer is open, a second call returns it unchanged.
    /// </summary>
    public static IapPopUp Show(IapShopType shopType, Action bought = null)
    {
        if (Instance != null)
        {
            return Instance;
        }
        Instance = Show<IapPopUp>("IapPopUp");
        Instance.m_ShopType = shopType;
        Instance.m_Bought = bought;
        return Instance;
    }

    protected override void OnStart()
    {
        txtInfo.text = Offer();
    }

    string Offer()
    {
        switch (m_ShopType)
        {
            case IapShopType.Full_Version:
                return "Unlock the full version";
            case IapShopType.All_Content:
                return "Unlock all tools and decorations";
            case IapShopType.Full_Level:
                return "Unlock all levels";
            default:
                return "Remove ads";
        }
    }

    public void OnClickBuy()
    {
        PluginManager.Instance.Buy(UnlockManager.instance.GetProductId(m_ShopType));
    }

    public void OnClickClose()
    {
        Close();
    }

    /// <summary>
    /// Called by PluginManager after a purchase has been saved; closes when it covers the offer.
    /// </summary>
    public void OnPurchased()
    {
        if (m_IsBought || !UnlockManager.instance.IsUnlocked(m_ShopType))
        {
            return;
        }
        m_IsBought = true;
        Close();
        if (m_Bought != null)
        {
            m_Bought();
        }
    }
}

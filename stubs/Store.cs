// Stand-in for the store (in-app billing) service: nothing is bought unless a test grants it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Store
{
    public static event Action<string> OnPurchased;
    public static event Action<string> OnPurchaseFailed;
    static readonly HashSet<string> granted = new HashSet<string>();

    static Store()
    {
        Engine.Resetting += Clear;
    }

    public static void Buy(string productId)
    {
        if (granted.Contains(productId))
        {
            Debug.Log("store: buy " + productId + " bought");
            OnPurchased?.Invoke(productId);
            return;
        }
        Debug.Log("store: buy " + productId + " not bought");
        OnPurchaseFailed?.Invoke(productId);
    }

    public static void Restore()
    {
        Debug.Log("store: restore");
        foreach (string id in new List<string>(granted))
        {
            OnPurchased?.Invoke(id);
        }
    }

    // Tests only: marks a product bought, as a completed purchase would.
    public static void Grant(string productId)
    {
        granted.Add(productId);
        OnPurchased?.Invoke(productId);
    }

    static void Clear()
    {
        granted.Clear();
        OnPurchased = null;
        OnPurchaseFailed = null;
    }
}

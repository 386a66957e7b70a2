using UnityEngine;

/// <summary>
/// Asks for a rating; the prefab's Rate and Later buttons call OnRate and OnLater.
/// </summary>
public class RateUsPopUp : BasePopUp
{
    public string storeUrl;

    public void OnRate()
    {
        Application.OpenURL(storeUrl);
        UnlockManager.instance.SetRateused();
        Close();
    }

    public void OnLater()
    {
        Close();
    }
}

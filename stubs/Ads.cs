// Stand-in for the ad service SDK: logs the ad it would show.
using UnityEngine;

public enum AdType
{
    FullscreenAd,
    VIDEO
}

public class AdsManager
{
    public static readonly AdsManager Instance = new AdsManager();

    public void ShowAds(AdType type)
    {
        Debug.Log("ad: " + type);
    }
}

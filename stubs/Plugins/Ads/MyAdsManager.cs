// Stand-in for the ads manager plugin: prints the ads and the page it would show.
using UnityEngine;

public enum eMyAdsTypes
{
    VIDEO
}

public class MyAdsManager
{
    public static MyAdsManager Instance { get; } = new MyAdsManager();

    public void ShowBannerAds()
    {
        Debug.Log("Ads: banner");
    }

    public void ShowRewardVideoAds(eMyAdsTypes type, string placement)
    {
        Debug.Log($"Ads: reward video {type} {placement}");
    }

    /// <summary>
    /// percent: the chance the interstitial would be shown.
    /// </summary>
    public void ShowRandomInterstitial(int percent)
    {
        Debug.Log($"Ads: interstitial at {percent}%");
    }

    public void ShowUserPrivatePolicy()
    {
        Debug.Log("Ads: privacy policy page");
    }
}

// Stand-in for the project's ads component (scene 0): prints the ads it would show. A reward video
// counts as watched. IsNoAds is kept in memory for the run, also when scene 0 is built again.
using System;
using UnityEngine;

public class Admob : ManualSingleton<Admob>
{
    private static bool _isNoAds;

    public bool IsNoAds
    {
        get => _isNoAds;
        set => _isNoAds = value;
    }

    public bool IsRewardLoaded()
    {
        return true;
    }

    /// <summary>
    /// Calls onReward, then onClose.
    /// </summary>
    public void ShowReward(Action onReward, Action onClose)
    {
        Debug.Log("Ads: reward video shown and watched");
        onReward?.Invoke();
        onClose?.Invoke();
    }

    public void ShowInterstitial(Action onClose, int count)
    {
        if (!IsNoAds)
        {
            Debug.Log($"Ads: interstitial ({count})");
        }

        onClose?.Invoke();
    }
}

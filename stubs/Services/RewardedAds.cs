// Stand-in for a rewarded-video ad network: a plain version in which a video is watched at once.
// The host or a test may set IsReady to false to have no video available.
using System;

public static class RewardedAds
{
    public static bool IsReady = true;

    /// <summary>
    /// When a video is ready, "shows" it and calls onRewarded at once; otherwise does nothing.
    /// </summary>
    public static void Show(Action onRewarded)
    {
        if (!IsReady)
        {
            UnityEngine.Debug.Log("Ads: no rewarded video is ready");
            return;
        }
        UnityEngine.Debug.Log("Ads: rewarded video watched");
        if (onRewarded != null)
        {
            onRewarded();
        }
    }
}

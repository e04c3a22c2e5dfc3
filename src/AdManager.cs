using System;
using BelmeZa;

/// <summary>
/// Rewarded-ad service. This build has no ad network, so no ad is ever available: a request is
/// answered at once with false (no ad watched), which the caller treats like a skipped ad.
/// </summary>
public class AdManager : MonoSingleton<AdManager>
{
    public bool IsAdAvailable
    {
        get { return false; }
    }

    public void RequestAd(Action<bool> aOnAdClosed)
    {
        if (aOnAdClosed != null) {
            aOnAdClosed(IsAdAvailable);
        }
    }

    /// <summary>
    /// Nothing is ever pending, since requests are answered at once.
    /// </summary>
    public void CancelAdRequest()
    {
    }
}

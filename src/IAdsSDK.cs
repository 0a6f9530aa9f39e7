/*
 * Shared contract for an ad SDK: initialise it, check readiness, and play an ad that reports an
 * AdsStatus and a string.
 */
using System;

public interface IAdsSDK
{
    void Init();
    void PlayAds(Action<AdsStatus, string> callback, string arg);
    bool IsAdsReady();
    bool IsInitOk();
}

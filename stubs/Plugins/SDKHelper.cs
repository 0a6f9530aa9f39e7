// Stand-in for SDKHelper, the iOS Poly (aggregated) ad SDK's component that the game adds to its ad
// manager as an IAdsSDK. There is no ad network here: the SDK starts, no video is ever ready, and a
// video asked for is answered on the next frame with no ad (NoneAds), never as watched.
using System;
using UnityEngine;

public class SDKHelper : MonoBehaviour, IAdsSDK
{
    bool mInited;

    public void Init()
    {
        mInited = true;
    }

    public bool IsInitOk()
    {
        return mInited;
    }

    public bool IsAdsReady()
    {
        return false;
    }

    public void PlayAds(Action<AdsStatus, string> callback, string arg)
    {
        Debug.Log("Poly ads: no video to show");
        EngineLoop.Post(() =>
        {
            if (callback != null)
            {
                callback(AdsStatus.NoneAds, "暂无广告");
            }
        });
    }
}

/*
 * Adapts the OneWaySDK plugin to IAdsSDK. Init sets up the plugin once and subscribes handlers to
 * its ready, start, finish and error events. A completed finish maps to Success; any other
 * finish state, and error, map to Error.
 * PlayAds keeps the caller's callback and shows a video, and OnADCallBack hands over the result
 * once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdsSdkOneWay : MonoBehaviour, IAdsSDK
{
    const string appKey = "YOUR_APP_KEY";

    bool mInited;
    Action<AdsStatus, string> mResultCallback;

    public void Init()
    {
        // The handlers are subscribed only on the first Init, so later calls add no duplicate
        // subscriptions.
        if (mInited == true)
        {
            return;
        }

        OneWaySDK.init("YOUR_PUBLISH_ID", "YOUR_TOKEN", true);
        mInited = true;


        //可以监听到Ready的事件
        OneWaySDK.onOneWaySDKReadyEvent += placement => {
            TDebug.LogFormat("OneWaySDK is Ready for placement: {0}", placement);
        };

        //打开了广告视频
        OneWaySDK.onOneWaySDKDidStartEvent += (placement) => {
            TDebug.LogFormat("OneWaySDK start to show placement: {0}", placement);
        };

        // Only a video watched to the end counts as success; a skipped one is an error.
        OneWaySDK.onOneWaySDKDidFinishEvent += (placement,state) => {
            TDebug.LogFormat("OneWaySDK Finished placement {0}finish state is :{1}", placement,state);

            if (state == OneWaySDKFinishState.Completed) OnADCallBack(AdsStatus.Success, "广告播放成功");
            else OnADCallBack(AdsStatus.Error, "广告播放失败");
        };

        OneWaySDK.onOneWaySDKDidErrorEvent += (err,msg) => {
            TDebug.LogFormat("OneWaySDK is err: {0},message:{1}", err,msg);

            OnADCallBack(AdsStatus.Error, "广告播放失败");
        };
    }


    public bool IsAdsReady()
    {
        return OneWaySDK.IsReady();
    }


    //播放视频
    public void PlayAds(Action<AdsStatus, string> resultCallback, string arg)
    {
        // Replaces any callback still waiting, so only the latest caller gets a result.
        mResultCallback = resultCallback;
            
        TDebug.LogFormat("OneWaySDK.show：{0}", OneWaySDK.IsReady());
        OneWaySDK.show();
    }

    public bool IsInitOk()
    {
        return mInited;
    }

    /// <summary>
    /// Clearing after the call means only the first finish or error event after a PlayAds reaches
    /// the caller; later events find it null.
    /// </summary>
    void OnADCallBack(AdsStatus result, string detail)
    {
        if (mResultCallback != null)
        {
            mResultCallback(result, detail);
        }
        mResultCallback = null;
    }
}

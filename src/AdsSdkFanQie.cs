/*
 * Wraps a native Android ad manager so the game can play rewarded (incentive) videos and learn how
 * each one ended. Init starts the manager once with the app key and registers this GameObject's
 * name and OnADCallBack as the receiver of its text messages. PlayAds stores the caller's result
 * callback and asks the manager to show a video, and CanPlay asks whether one is ready.
 * OnADCallBack splits each message into an ad kind, an event and sometimes an error detail, and
 * logs a readable line for every kind. Only incentive events turn into a Success, Pause or Error
 * result, which goes to the stored callback once before it is cleared.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdsSdkFanQie : MonoBehaviour
{
    const string appKey = "YOUR_APP_KEY";
    /// <summary>
    /// Static, so every instance shares the one Java object; it is used only through CallStatic.
    /// </summary>
    static AndroidJavaObject mtjJo = null;
    /// <summary>
    /// Set by PlayAds and cleared after the first incentive event that ends the video, so later
    /// events for the same video do not reach the caller again.
    /// </summary>
    Action<AdsStatus, string> mResultCallback;

    SDKHelper miOSAds;

    bool mInited;


    public void Init()
    {
        if (PlatformUtils.EnviormentTy != EnviormentType.Android)
        {
            TDebug.Log("不是安卓平台");
            return;
        }
        // Repeated Init calls return here, so the manager is started and given the callback target
        // only once.
        if (mInited == true)
        {
            return;
        }

        TDebug.Log("初始广告");
        mtjJo = new AndroidJavaObject("com.tjap.Manager");
        mtjJo.CallStatic("start", appKey);
        // The receiver is registered by the GameObject's name and the method name as plain
        // strings, so OnADCallBack must keep this exact name, and renaming the GameObject after
        // Init leaves the registered name stale.
        mtjJo.CallStatic("setCallBack", gameObject.name, "OnADCallBack");
        mInited = true;
    }

    public bool CanPlay()
    {
        return mtjJo.CallStatic<bool>("isIncentReady");
    }


    //播放视频
    public void PlayAds(Action<AdsStatus, string> resultCallback)
    {
        if (PlatformUtils.EnviormentTy != EnviormentType.Android)
        {
            TDebug.Log("不是安卓平台");
            return;
        }

        // Overwrites any callback still waiting, so only the latest caller gets a result.
        mResultCallback = resultCallback;

        // Readiness is only logged here; the video is requested whether or not one is ready.
        TDebug.LogFormat("FanQieAds状态：{0}", mtjJo.CallStatic<bool>("isIncentReady"));
        mtjJo.CallStatic("showIncent");
    }

    //安卓平台广告回调
    public void OnADCallBack(string result)
    {
        // Example: "Incent|onADFail|3" splits into ["Incent", "onADFail", "3"]; the third field is
        // read only by the failure cases.
        string[] datas = result.Split('|');
        // Stays empty when the kind or event is not matched, and the raw message is then logged
        // instead.
        string arg = string.Empty;
        switch (datas[0])
        {
            case "Banner":
                switch (datas[1])
                {
                    case "onADReceive":
                        arg = "接收到Banner广告";
                        break;
                    case "onADExposure":
                        arg = "曝光Banner广告";
                        break;
                    case "onADClicked":
                        arg = "点击Banner广告";
                        break;
                    case "onADClosed":
                        arg = "关闭Banner广告";
                        break;
                    case "onNoAD":
                        arg = "无Banner广告,error:" + datas[2];
                        break;
                }
                break;
            case "Insert":
                switch (datas[1]) { 
                    case "onADReceive":
                        arg = "接收到插屏广告";
                        break;
                    case "onADOpened":
                        arg = "打开插屏广告";
                        break;
                    case "onADExposure":
                        arg = "曝光插屏广告";
                        break;
                    case "onADClicked":
                        arg = "点击插屏广告";
                        break;
                    case "onADClosed":
                        arg = "关闭插屏广告";
                        break;
                    case "onNoAD":
                        arg = "无插屏广告,error:" + datas[2];
                        break;
                }
                
                break;
            case "Incent":
                switch (datas[1])
                {
                    // Both download and completion count as success, and whichever arrives first
                    // uses up the callback.
                    case "onADDownload":
                        arg = "下载激励视频";
                        if (mResultCallback != null)
                        {
                            mResultCallback.Invoke(AdsStatus.Success, string.Empty);
                        }
                        mResultCallback = null;
                        break;
                    case "onADComplete":
                        arg = "完成激励视频";
                        if (mResultCallback != null)
                        {
                            mResultCallback.Invoke(AdsStatus.Success, string.Empty);
                        }
                        mResultCallback = null;
                        break;
                    // Closing the video is reported as Pause with a message, not as an error.
                    case "onADClosed":
                        arg = "关闭激励视频";
                        if (mResultCallback != null)
                        {
                            mResultCallback.Invoke(AdsStatus.Pause, "你中途关闭了广告");
                        }
                        mResultCallback = null;
                        break;
                    case "onADFail":
                        arg = "未完成激励视频,error:" + datas[2];
                        if (mResultCallback != null)
                        {
                            mResultCallback.Invoke(AdsStatus.Error, "广告播放失败");
                        }
                        mResultCallback = null;
                        break;
                    // The video's receive, open, exposure and click events come before its end
                    // and leave the callback waiting; arg stays empty, so the raw message is logged.
                    case "onADReceive":
                    case "onADOpened":
                    case "onADExposure":
                    case "onADClicked":
                        break;
                    // Any other incentive event reports Error and clears the callback.
                    default:
                        if (mResultCallback != null)
                        {
                            mResultCallback.Invoke(AdsStatus.Error, "广告播放失败");
                        }
                        mResultCallback = null;
                        break;
                }
                break;
            case "Native":
                switch (datas[1])
                {
                    case "onADReceive":
                        arg = "接收到原生广告";
                        break;
                    case "onADOpened":
                        arg = "打开原生广告";
                        break;
                    case "onADExposure":
                        arg = "曝光原生广告";
                        break;
                    case "onADClicked":
                        arg = "点击原生广告";
                        break;
                    case "onADClosed":
                        arg = "关闭原生广告";
                        break;
                    case "onNoAD":
                        arg = "无原生广告,error:" + datas[2];
                        break;
                    case "onADError":
                        arg = "原生广告错误,error:" + datas[2];
                        break;
                }
                break;
            case "Splash":
                switch (datas[1])
                {
                    case "onADExposure":
                        arg = "曝光开屏广告";
                        break;
                    case "onADClicked":
                        arg = "点击开屏广告";
                        break;
                    case "onADClosed":
                        arg = "关闭开屏广告";
                        break;
                    case "onNoAD":
                        arg = "无开屏广告,error:" + datas[2];
                        break;
                }
                break;
            case "Awake":
                switch (datas[1])
                {
                    case "onADExposure":
                        arg = "曝光唤醒广告";
                        break;
                    case "onADClicked":
                        arg = "点击唤醒广告";
                        break;
                    case "onADClosed":
                        arg = "关闭唤醒广告";
                        break;
                    case "onNoAD":
                        arg = "无唤醒广告,error:" + datas[2];
                        break;
                }
                break;
        }

        // Example: an unmatched "Incent|onADShow" leaves arg empty, so "Incent|onADShow" itself is
        // logged.
        if (arg.Length == 0)
        {
            arg = result;
        }
        TDebug.LogFormat("广告回调信息：{0} ", arg);
    }
}

/*
 * Manages rewarded ads. Init registers one SDK component for the current platform in a dictionary
 * keyed by platform. PlayAds picks a platform using the bitmask flag, readiness and a random roll,
 * or falls back to a timed countdown that grants the reward directly. The caller's callback is
 * kept in mResultCallback so that PlaySuccess or PlayFail can report the result once and then
 * clear it. Init should run before PlayAds; otherwise platform lookups log "not initialized" and
 * fail.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AdsMgr : MonoBehaviour
{
    public static AdsMgr Instance { get; private set; }


    /// <summary>
    /// Filled only by Init, or by outside code, since the dictionary is public. Init never adds
    /// Android_Poly, so that platform is playable only if something else registers it.
    /// </summary>
    public Dictionary<AdsPlarform, IAdsSDK> AdsPlatformDict = new Dictionary<AdsPlarform, IAdsSDK>();
    /// <summary>
    /// Holds the pending caller between PlayAds and the later PlaySuccess or PlayFail, so the
    /// result can arrive asynchronously.
    /// </summary>
    System.Action<AdsStatus, string> mResultCallback;
    bool mInited;
    void Awake()
    {
        // Instance points at whichever manager ran Awake most recently.
        Instance = this;
    }

    public void Init()
    {
        // Guard so repeated calls do not add components or call SDK Init twice.
        if (mInited)
        {
            return;
        }
        // On Android, the OneWay SDK is only set up for channel group 0, which matches CanPlayAds.
        if (PlatformUtils.PlatformTy == PlatformType.Android && AppSetting.ChannelGroup == 0)
        {
            if (!AdsPlatformDict.ContainsKey(AdsPlarform.Android_OneWay))
            {
                Debug.Log("初始化OneWay");
                AdsSdkOneWay adsSdkOneWay = gameObject.CheckAddComponent<AdsSdkOneWay>();
                AdsPlatformDict.Add(AdsPlarform.Android_OneWay, adsSdkOneWay);
                adsSdkOneWay.Init();
            }
        }
        else if (PlatformUtils.PlatformTy == PlatformType.iOS)
        {
            if (!AdsPlatformDict.ContainsKey(AdsPlarform.IOS_Poly))
            {
                var polyAds = gameObject.CheckAddComponent<SDKHelper>();

                AdsPlatformDict.Add(AdsPlarform.IOS_Poly, polyAds);
                polyAds.Init();
                UnityEngine.Debug.Log($"初始化:{polyAds.IsInitOk()}");
            }

        }
        // Set even when no branch matched, so a later call will not retry registration.
        mInited = true;
    }


    public bool CanPlayAds()
    {
        if (AppSetting.ChannelGroup == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Reports false rather than throwing when the platform was never registered or maps to null.
    /// </summary>
    bool IsReady(AdsPlarform adsPlatform)
    {
        if (this.AdsPlatformDict.ContainsKey(adsPlatform) && this.AdsPlatformDict[adsPlatform] != null)
        {
            return this.AdsPlatformDict[adsPlatform].IsAdsReady();
        }
        TDebug.Log($"广告未准备好,未初始化:{ adsPlatform}");
        return false;
    }
    /// <summary>
    /// A missing SDK is reported to the callback as an Error. A present SDK receives the callback
    /// directly and reports through it.
    /// </summary>
    void TryPlayAds(AdsPlarform adsPlatform, Action<AdsStatus, string> callback, string arg)
    {
        TDebug.Log($"播放{adsPlatform}广告");
        if (this.AdsPlatformDict.ContainsKey(adsPlatform) && this.AdsPlatformDict[adsPlatform] != null)
        {
            this.AdsPlatformDict[adsPlatform].PlayAds(callback, arg);
            return;
        }

        TDebug.Log($"播放错误,未初始化:{ adsPlatform}");
        if (callback != null)
        {
            callback(AdsStatus.Error, "广告没有初始化");
        }

    }
    private static int mIndex = 0;
    /// <summary>
    /// 播放广告,分优先级
    /// </summary>
    public void PlayAds(Action<AdsStatus, string> resultCallback)
    {

        mResultCallback = resultCallback;
        TDebug.Log($"advertFlag{GameConstUtils.advert_play_flag}");
        // Editor and Bake builds never touch an SDK. If the iOS flag bit is set they run the
        // simulated reward; otherwise nothing reports back.
        if (PlatformUtils.EnviormentTy == EnviormentType.Editor || PlatformUtils.EnviormentTy == EnviormentType.Bake)
        {
            if (CanPlayThisAds(GameConstUtils.advert_play_flag, AdsPlarform.IOS_Poly))
            {
                if (adsDirectReward != null)
                {
                    StopCoroutine(adsDirectReward);
                }
                adsDirectReward = AdsDirectReward();
                StartCoroutine(adsDirectReward);
            }
            return;
        }
        if (PlatformUtils.EnviormentTy == EnviormentType.Android)
        {
            // Random.Range with int arguments returns 0 to 9999, so ads_poly_pct counts in
            // hundredths of a percent. For example, 2500 gives Poly first priority about 25% of
            // the time.
            bool isFirstPoly = GameConstUtils.ads_poly_pct > UnityEngine.Random.Range(0, 10000);
            TDebug.LogFormat("mPolyAds.ShowRewardAd:{0}|isFirstPoly:{1}", CanPlayThisAds(GameConstUtils.advert_play_flag, AdsPlarform.Android_Poly), isFirstPoly);
            // Order of attempts: Poly if the roll won, then OneWay, then Poly again, then the
            // direct reward. The direct reward only happens while PlayAdsNum is below
            // max_play_ads_num; past the cap nothing reports back.
            if (isFirstPoly && CanPlayThisAds(GameConstUtils.advert_play_flag, AdsPlarform.Android_Poly) && IsReady(AdsPlarform.Android_Poly))
            {
                TryPlayAds(AdsPlarform.Android_Poly, resultCallback, "Playing");
            }
            else if (CanPlayThisAds(GameConstUtils.advert_play_flag, AdsPlarform.Android_OneWay) && IsReady(AdsPlarform.Android_OneWay))
            {
                TryPlayAds(AdsPlarform.Android_OneWay, resultCallback, string.Empty);
            }
            else if (CanPlayThisAds(GameConstUtils.advert_play_flag, AdsPlarform.Android_Poly) && IsReady(AdsPlarform.Android_Poly))
            {
                TryPlayAds(AdsPlarform.Android_Poly, resultCallback, "Playing");
            }
            else if (PlayerPrefsBridge.Instance.PlayerData.PlayAdsNum < GameConstUtils.max_play_ads_num)
            {
                //这样播放广告的上限也限制了, 如果广告有时,广告都没准备好的话, 等于限制了玩家播放广告的上线, 就不会发放广告奖励
                TDebug.Log("广告直接发放");

                // Stopping the previous countdown keeps two of them from running at once and
                // granting the reward twice.
                if (adsDirectReward != null)
                {
                    StopCoroutine(adsDirectReward);
                }
                adsDirectReward = AdsDirectReward();
                StartCoroutine(adsDirectReward);
            }
            mIndex++;
        }
        else if (PlatformUtils.EnviormentTy == EnviormentType.iOS)
        {
            //广告过滤
            if (!CanPlayThisAds(GameConstUtils.advert_play_flag, AdsPlarform.IOS_Poly))
            {
                // Started by method name, so the coroutine is found through the AdsDirectReward
                // method rather than the adsDirectReward field.
                StopCoroutine("AdsDirectReward");
                StartCoroutine("AdsDirectReward");
                UnityEngine.Debug.Log("GameConstUtils.advert_play_flag" + GameConstUtils.advert_play_flag);
                return;
            }

            UnityEngine.Debug.Log($"播放广告:{IsReady(AdsPlarform.IOS_Poly)}");
            mResultCallback = resultCallback;
            TryPlayAds(AdsPlarform.IOS_Poly, resultCallback, "Playing");
        }
    }

    public void OneWayAds(Action<AdsStatus, string> resultCallback)
    {

        TryPlayAds(AdsPlarform.Android_OneWay, resultCallback, string.Empty);
    }

    /// <summary>
    /// Uses the callback stored by the last PlayAds rather than taking a new one.
    /// </summary>
    public void PolyAds()
    {
        TDebug.LogFormat("mPolyAds.ShowRewardAd:{0}", IsReady(AdsPlarform.IOS_Poly));
        TryPlayAds(AdsPlarform.IOS_Poly, mResultCallback, "Playing");
    }
    IEnumerator adsDirectReward;

    /// <summary>
    /// Simulates ad playback. The top mask blocks input for 0.5 s, then a per-second countdown
    /// runs, for example showing 3, 2, 1 when round is 3, before the reward is granted.
    /// </summary>
    IEnumerator AdsDirectReward()
    {
        UIRootMgr.Instance.TopMasking = true;
        //播放广告黑屏
        yield return new WaitForSeconds(0.5f);

        var round = GameConstUtils.time_ads_min_duration / 1000;
        for (int i = 0; i < round; i++)
        {
            //倒计时, 播放时间
            UIRootMgr.Instance.MessageBox.ShowInfo_NoOk(LobbyDialogue.GetDescStr("desc_direct_reward", (round - i).ToString()), Color.black);
            yield return new WaitForSeconds(1f);
        }
        UIRootMgr.Instance.MessageBox.CloseWindow();
        UIRootMgr.Instance.TopMasking = false;

        PlaySuccess();
    }


    private static long LastAdsRewardTime;
    /// <summary>
    /// Counts every success, including direct rewards, toward the PlayAdsNum cap used by PlayAds.
    /// </summary>
    public void PlaySuccess()
    {
        //更新播放时间
        LastAdsRewardTime = AppTimer.CurTimeStampMsSecond;
        PlayerPrefsBridge.Instance.PlayerData.PlayAdsNum++;

        if (mResultCallback != null)
        {
            mResultCallback(AdsStatus.Success, "播放广告成功");
        }
        // Cleared after invoking, so a second success or failure report does nothing.
        mResultCallback = null;
        TDebug.Log("播放广告成功");
    }

    /// <summary>
    /// A failure is reported to the caller as Pause, not Error.
    /// </summary>
    public void PlayFail()
    {
        if (mResultCallback != null)
        {
            mResultCallback(AdsStatus.Pause, "播放广告失败");
        }
        mResultCallback = null;
        TDebug.Log("播放广告失败");
    }

    /// <summary>
    /// True only when every bit of the platform value is set in the flag. For example, with a flag
    /// of 6, platform value 4 gives 6 &amp; 4 = 4, so true, and platform value 1 gives 0, so false.
    /// </summary>
    public static bool CanPlayThisAds(int adsFlag, AdsPlarform adsPlat)
    {
        return (adsFlag & (int)adsPlat) == (int)adsPlat;
    }

}

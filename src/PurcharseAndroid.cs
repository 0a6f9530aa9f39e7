/*
 * Bridges Unity to Android payment code through AndroidJavaObject. Static methods create wrapper
 * objects for the Java classes named below on first use and pass an order string to their pay
 * methods. Instance methods receive a string result back and show a failure box for anything but
 * OK. The wrapper objects are static, so the component's instance methods and the static callers
 * share them.
 */
using System;
using UnityEngine;

public class PurcharseAndroid : MonoBehaviour
{
    public static bool Sandbox = false;
    public enum AndroidPayType
    {
        Alipay = 0,
        WechatPay = 1,
        Channel = 2,
    }

    AndroidJavaObject currentActivity;

    /// <summary>
    /// Fully qualified Java class names; AndroidJavaObject throws if a named class is not in the
    /// Android build.
    /// </summary>
    private static string alipayClass = "com.alipay.sdk.pay.demo.MyAliPay";
    private static string wechatClass = "com.sylevia.PocketImmortal.wxapi.MyWeChatPay";
    private static string wechatActivityClass = "net.sourceforge.simcpux.wxapi.WXPayEntryActivity";
    private static AndroidJavaObject aliPayObj;
    private static AndroidJavaObject weChatPayObj;
    /// <summary>
    /// Creates both wrappers eagerly and replaces any existing ones, so later pay calls skip their
    /// lazy creation.
    /// </summary>
    public void InitPurchaser(Action<int> initCallback)
    {
        TDebug.Log("InitPurchaser");
        aliPayObj = new AndroidJavaObject(alipayClass);
        weChatPayObj = new AndroidJavaObject(wechatClass);
    }

    /// <summary>
    /// Only the exact string OK counts as success; any other text, including an empty one, is
    /// appended to the failure message.
    /// </summary>
    public void AlipayResult(string result)
    {
        TDebug.LogFormat("BuyProduct{0}", result);
        if (result == "OK")
        {
        }
        else
        {
 
            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk((LobbyDialogue.GetDescStr("desc_recharge_fail") + result), Color.black);
        }
    }
    public void AlipayResultLog(string result)
    {
        TDebug.LogFormat("BuyProductLog{0}", result);
    }
    public  static void AliPay(string orderInfo)
    {
        if (aliPayObj == null)
        {
            aliPayObj = new AndroidJavaObject(alipayClass);
        }
        aliPayObj.Call("Pay", orderInfo);
    }
    /// <summary>
    /// Needs aliPayObj to exist already, created by InitPurchaser or AliPay.
    /// </summary>
    public static void SetSandbox() {
        aliPayObj.Call("SetSandbox");
    }
    public static void WeChatPay(string orderInfo)
    {

        if (weChatPayObj == null)
        {
            weChatPayObj = new AndroidJavaObject(wechatClass);
        }
        weChatPayObj.Call("weChatPay", orderInfo);
        TDebug.Log("微信");

    }
    public static void WeChatPayActivity(string orderInfo)
    {
        if (weChatPayObj == null)
        {
            weChatPayObj = new AndroidJavaObject(wechatClass);
        }
        weChatPayObj.Call("createActivity", orderInfo);
        TDebug.Log("微信WeChatPayActivity");
    }
    public static void  NewWeChat () {

        weChatPayObj = new AndroidJavaObject(wechatClass);
    }
    public void WeChatResult(string result)
    {

        TDebug.LogFormat("BuyProduct{0}", result);
        if (result == "OK")
        {
        }
        else
        {

            UIRootMgr.Instance.MessageBox.ShowInfo_OnlyOk((LobbyDialogue.GetDescStr("desc_recharge_fail") + result), Color.black);
        }
    }
}

// Stand-in for the Android payment plugins the game reaches through AndroidJavaObject: the Alipay
// and WeChat Pay Java classes, each a class of the Java class's last name. There is no payment
// service here: each payment is answered unpaid, as the Java side answers, by UnitySendMessage to
// the game's start object (AppBridge) with the result, on the next frame. No order is signed or checked.
using UnityEngine;

public static class AndroidPayAnswer
{
    public const string Unpaid = "未支付";

    public static void Send(string method)
    {
        EngineLoop.Post(() =>
        {
            if (AppBridge.Instance != null)
            {
                AppBridge.Instance.gameObject.SendMessage(method, Unpaid);
            }
        });
    }
}

public class MyAliPay
{
    public void Pay(string orderInfo)
    {
        Debug.Log("Alipay order: " + orderInfo + " (unpaid)");
        AndroidPayAnswer.Send("AlipayResult");
    }

    public void SetSandbox()
    {
    }
}

public class MyWeChatPay
{
    public void weChatPay(string orderInfo)
    {
        Debug.Log("WeChat Pay order: " + orderInfo + " (unpaid)");
        AndroidPayAnswer.Send("WeChatResult");
    }

    public void createActivity(string orderInfo)
    {
        weChatPay(orderInfo);
    }
}

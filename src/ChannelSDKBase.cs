/*
 * Base class for channel SDK bridges. It routes SDK events through one static table of listeners
 * shared by all subclasses, and defines no-op virtual operations for each platform subclass to
 * override.
 */
using UnityEngine;
using System.Collections.Generic;
public class ChannelSDKBase : MonoBehaviour
{
    //所有的SDK命令都最终由此发送，所以这些监听会在所有平台上生效
    public static Dictionary<SDKEventType, U3DTypeEventDelegate> ListenerDict = new Dictionary<SDKEventType, U3DTypeEventDelegate>();

    /// <summary>
    /// Events with no registered listener are only logged and then dropped.
    /// </summary>
    protected void SendToListener(U3DTypeEvent data)
    {
        if (ListenerDict.ContainsKey(data.evtType))
        {
            ListenerDict[data.evtType](data);
        }
        else
        {
            TDebug.LogFormat("不存在此类型的回调:{0}", data.evtType);
        }
    }

    /// <summary>
    /// Keeps one delegate per event type, so a later registration replaces the earlier one instead
    /// of adding to it.
    /// </summary>
    public void AddEventDelegate(SDKEventType _in_type, U3DTypeEventDelegate _in_delegate)
    {
        if (!ListenerDict.ContainsKey(_in_type))
        {
            ListenerDict.Add(_in_type, _in_delegate);
        }
        else
        {
            ListenerDict[_in_type] = _in_delegate;
        }
    }

    public virtual void Init() {}
    public virtual void Login(string loginType) { }
    public virtual void SetPlayerData(U3DTypeBaseData playerData, SetPlayerDataScene scene) { }
    public virtual void Logout() { }
    public virtual void Exit() { }
    public virtual void BuyProduct(int price, string productName, int productCount, string productId) {
    }
}

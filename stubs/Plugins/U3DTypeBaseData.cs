// Stand-in for the TypeSDK Unity plugin's data types (U3DTypeBaseData, U3DTypeEvent): a bag of
// named values passed between the game and the channel SDK, and an event that carries one.
using System.Collections.Generic;
using System.Text;

public class U3DTypeBaseData
{
    private readonly Dictionary<string, object> mData = new Dictionary<string, object>();

    public void SetData(string key, string value) { mData[key] = value; }

    public void SetData(string key, int value) { mData[key] = value; }

    public void SetDataObj(string key, object value) { mData[key] = value; }

    public string GetData(string key)
    {
        object v;
        return mData.TryGetValue(key, out v) && v != null ? v.ToString() : string.Empty;
    }

    public object GetDataObj(string key)
    {
        object v;
        return mData.TryGetValue(key, out v) ? v : null;
    }

    public string DataToString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, object> p in mData)
        {
            sb.Append(p.Key).Append('=').Append(p.Value).Append(';');
        }
        return sb.ToString();
    }
}

public class U3DTypeEvent
{
    public SDKEventType evtType;
    public U3DTypeBaseData evtData;

    public U3DTypeEvent(SDKEventType type, U3DTypeBaseData data)
    {
        evtType = type;
        evtData = data;
    }
}

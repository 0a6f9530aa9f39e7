// Stand-in for the YiJie SDK's JSON object (SFJSONObject): named values the SDK hands the game.
using System.Collections.Generic;

public class SFJSONObject
{
    private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

    public void put(string key, object value) { mValues[key] = value; }

    public object get(string key)
    {
        object v;
        return mValues.TryGetValue(key, out v) ? v : null;
    }
}

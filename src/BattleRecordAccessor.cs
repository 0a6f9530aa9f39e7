/*
 * Stores battle records by string key, with NewestRecord starting as an empty string.
 */
using System.Collections.Generic;
using LitJson;
using NetPacket;

public class BattleRecordAccessor : DescObject
{
    public Dictionary<string, BattleRecordStr> BattleRecordPool = new Dictionary<string, BattleRecordStr>();
    public string NewestRecord = string.Empty;

    public BattleRecordAccessor()
    {
    }
}

/*
 * One small event inside a travel event: its story, the label of its button, the texts for success
 * and failure, the loot it gives, and the condition it checks (eventType, spelled so by its
 * callers) with that condition's values (EventTypeMisc: a level, an hour range, a wealth kind and
 * amount, an item and count, an attribute and value, a skill and level, or an event id).
 */
using System.IO;

public class TravelSmallEvent : DescObject
{
    public enum EventType
    {
        None,
        Level,      // {等级}
        Time,       // {起始时, 结束时}
        Money,      // {GamePlayer.WealthType, 数量}
        Goods,      // {道具, 数量}
        Attribute,  // {PromType, 数值}
        Rand,       // 随机
        AuxSkill,   // {AuxSkillLevel.SkillType, 等级}
        PVE,        // 战斗
        Event,      // {前置小事件}
    }

    private static ITravelSmallEventFetcher mFetcher;
    private EventType mEventType;
    private int[] mEventTypeMisc = new int[0];
    private int mLootId;
    private string mDesc = string.Empty;
    private string mBtnDesc = string.Empty;
    private string mWinDesc = string.Empty;
    private string mLoseDesc = string.Empty;

    public TravelSmallEvent()
    {
    }

    public TravelSmallEvent(TravelSmallEvent origin)
        : base(origin)
    {
        mEventType = origin.mEventType;
        mEventTypeMisc = origin.mEventTypeMisc;
        mLootId = origin.mLootId;
        mDesc = origin.mDesc;
        mBtnDesc = origin.mBtnDesc;
        mWinDesc = origin.mWinDesc;
        mLoseDesc = origin.mLoseDesc;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ITravelSmallEventFetcher TravelSmallEventFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: condition byte, its values (one-byte count, int32), loot int32, then
    /// the story, button, success and failure texts.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mEventType = (EventType)ios.ReadByte();
        int size = ios.ReadByte();
        mEventTypeMisc = new int[size];
        for (int i = 0; i < size; i++)
        {
            mEventTypeMisc[i] = ios.ReadInt32();
        }
        mLootId = ios.ReadInt32();
        mDesc = NetUtils.ReadUTF(ios);
        mBtnDesc = NetUtils.ReadUTF(ios);
        mWinDesc = NetUtils.ReadUTF(ios);
        mLoseDesc = NetUtils.ReadUTF(ios);
    }

    public EventType eventType { get { return mEventType; } }
    public int[] EventTypeMisc { get { return mEventTypeMisc; } }
    public int LootId { get { return mLootId; } }
    public string Desc { get { return mDesc; } }
    public string BtnDesc { get { return mBtnDesc; } }
    public string WinDesc { get { return mWinDesc; } }
    public string LoseDesc { get { return mLoseDesc; } }
}

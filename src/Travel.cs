/*
 * One travel site (游历地点): the hero level it opens at, its picture, the income per minute while
 * idling there, its description, the lines said on the road, the story read at the site, how long
 * an event takes to come (ms), its events (TravelEvent ids) and which of them repeat.
 */
using System.Collections.Generic;
using System.IO;

public class Travel : DescObject
{
    private static ITravelFetcher mFetcher;
    private int mLevel;
    private string mIcon = string.Empty;
    private int mExp;           // 经验/分钟
    private int mGold;          // 灵石/分钟
    private int mPotential;     // 潜能/分钟
    private int mEventTime;     // 事件间隔(毫秒)
    private string mDesc = string.Empty;
    private string mPlot = string.Empty;        // 游历剧情
    private string[] mDialog = new string[0];   // 旅途小话
    private List<int> mEventList = new List<int>();
    private int[] mRepeatList = new int[0];

    public Travel()
    {
    }

    /// <summary>
    /// The event list is copied, since callers edit the list they get.
    /// </summary>
    public Travel(Travel origin)
        : base(origin)
    {
        mLevel = origin.mLevel;
        mIcon = origin.mIcon;
        mExp = origin.mExp;
        mGold = origin.mGold;
        mPotential = origin.mPotential;
        mEventTime = origin.mEventTime;
        mDesc = origin.mDesc;
        mPlot = origin.mPlot;
        mDialog = origin.mDialog;
        mEventList = new List<int>(origin.mEventList);
        mRepeatList = origin.mRepeatList;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ITravelFetcher TravelFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: level 16-bit, icon, exp, gold, potential and event time int32,
    /// description and story, the road lines (one-byte count, strings), then the events and the
    /// repeating ones (each one-byte count, int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mLevel = ios.ReadInt16();
        mIcon = NetUtils.ReadUTF(ios);
        mExp = ios.ReadInt32();
        mGold = ios.ReadInt32();
        mPotential = ios.ReadInt32();
        mEventTime = ios.ReadInt32();
        mDesc = NetUtils.ReadUTF(ios);
        mPlot = NetUtils.ReadUTF(ios);
        int size = ios.ReadByte();
        mDialog = new string[size];
        for (int i = 0; i < size; i++)
        {
            mDialog[i] = NetUtils.ReadUTF(ios);
        }
        size = ios.ReadByte();
        mEventList = new List<int>(size);
        for (int i = 0; i < size; i++)
        {
            mEventList.Add(ios.ReadInt32());
        }
        size = ios.ReadByte();
        mRepeatList = new int[size];
        for (int i = 0; i < size; i++)
        {
            mRepeatList[i] = ios.ReadInt32();
        }
    }

    public int Level { get { return mLevel; } }
    public string Icon { get { return mIcon; } }
    public int Exp { get { return mExp; } }
    public int Gold { get { return mGold; } }
    public int Potential { get { return mPotential; } }
    public int EventTime { get { return mEventTime; } }
    public string Desc { get { return mDesc; } }
    public string Plot { get { return mPlot; } }
    public string[] Dialog { get { return mDialog; } }
    public List<int> EventList { get { return mEventList; } }
    public int[] RepeatList { get { return mRepeatList; } }
}

/*
 * Describes a player title read from a binary stream, holding its type, priority, duration,
 * description, icon, short name and color behind read-only properties, with one shared
 * ITitleFetcher that can be set only once.
 */
using System;
using System.IO;

public class Title : DescObject
{
    public enum TitleType : int
    {
        None, // 不用,直接下发title list
        Race, // 竞技场
    }

    public Title()
    {
    }

    /// <summary>
    /// Copies the title-specific fields on top of what the base copy constructor takes from origin.
    /// </summary>
    public Title(Title origin)
        : base(origin)
    {
        mType = origin.mType;
        mDesc = origin.mDesc;
        mIcon = origin.mIcon;
        mDuration = origin.mDuration;
        mPriority = origin.mPriority;
        mShortName = origin.mShortName;
        mColor = origin.mColor;
    }

    private static ITitleFetcher mFetcher;
    public static ITitleFetcher TitleFetcher
    {
        get { return mFetcher; }
        set
        {
            if (mFetcher == null)
            {
                mFetcher = value;
            }
        }
    }

    private TitleType mType;
    private string mDesc;
    private int mPriority;
    private long mDuration;
    private string mIcon;
    private string mColor;
    private string mShortName = String.Empty;

    public Title Clone()
    {
        return (Title)MemberwiseClone();
    }

    /// <summary>
    /// After the base fields the stream holds, in this fixed order, a one-byte type, an int
    /// priority, a long duration, then four strings read by NetUtils.ReadUTF; the order must match
    /// the stream exactly.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);

        mType = (TitleType)ios.ReadByte();
        mPriority = ios.ReadInt32();
        mDuration = ios.ReadInt64();
        mDesc = NetUtils.ReadUTF(ios);
        mIcon = NetUtils.ReadUTF(ios);
        mShortName = NetUtils.ReadUTF(ios);
        mColor = NetUtils.ReadUTF(ios);
    }

    public TitleType Type
    {
        get
        {
            return mType;
        }
    }

    public long Duration
    {
        get { return mDuration; }
    }

    public string Desc
    {
        get { return mDesc; }
    }

    public string Icon
    {
        get { return mIcon; }
    }

    public int Priority
    {
        get { return mPriority; }
    }

    public string Color
    {
        get { return mColor; }
    }

    public string ShortName
    {
        get
        {
            return mShortName;
        }
    }
}

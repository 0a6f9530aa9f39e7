/// <summary>
/// Holds one companion event record read from a binary table after the base fields: a type, two
/// numeric values, a score, a description and a button label. The data fields are public, so
/// callers can change them directly, while the properties only read them.
/// </summary>
public class PartnerEvent : DescObject {
	private static IPartnerEventFetcher mFetcher;
	
	public static IPartnerEventFetcher PartnerEventFetcher { get{return mFetcher;} set{if (mFetcher==null) mFetcher=value;} }
	
	/// <summary>
	/// The type is stored as a single byte, so every byte value casts without error, even one that
	/// matches no named member.
	/// </summary>
	public enum PartnerEventType
	{
		None = 0,
		ToBattle = 1,
		ToItem = 2,
		ToMoney = 3,
	}
	
	/// <summary>
	/// Starts empty so Desc is non-null before Serialize runs, while mBtnName starts null.
	/// </summary>
	public string mDesc = string.Empty;
	public string mBtnName;
	
	public PartnerEventType mType;
	public int mMisc;
	public int mNum;

	public int mScore;		
	
	public PartnerEvent()
	{
	}
	
	public PartnerEvent(PartnerEvent origin)
		: base(origin)
	{
		mDesc = origin.mDesc;
		mBtnName = origin.mBtnName;
		mType = origin.mType;
		mMisc = origin.mMisc;
		mNum = origin.mNum;
		mScore = origin.mScore;
	}
	
	public PartnerEvent Clone()
	{
		return (PartnerEvent)MemberwiseClone();
	}
	
	public override void Serialize(System.IO.BinaryReader ios)
	{
		base.Serialize(ios);
		// The stream holds one type byte, three Int32 values and then two texts, and this order
		// must match the table layout.
		mType = (PartnerEventType)ios.ReadByte();
		mMisc = ios.ReadInt32();
		mNum = ios.ReadInt32();
		mScore = ios.ReadInt32();
		mDesc = NetUtils.ReadUTF(ios);
		mBtnName = NetUtils.ReadUTF(ios);
	}

	public string Desc { get { return mDesc; } }
	public string BtnName { get { return mBtnName; } }
	public PartnerEventType Type { get { return mType; } }
	public int Misc { get { return mMisc; } }
	public int Num { get { return mNum; } }
	public int Score { get { return mScore; } }
}

/// <summary>
/// Holds one companion record read from a binary table: visit value, state, loot value, description
/// and event list. The public friendliness and gift fields are never set by Serialize.
/// </summary>
public class Partner : DescObject {
	private static IPartnerFetcher mFetcher;

	public static IPartnerFetcher PartnerFetcher { get { return mFetcher; } set { if (mFetcher == null)mFetcher = value; } }

	private int mLoot;
	private int[] mEvents;
	private int mAddVisit;
	public int CurFriendliness;
	public bool GotGift;
	public int mState;

	private string mDesc;

	public Partner()
	{
	}

	public Partner(Partner origin)
		: base(origin)
	{
		mLoot   	= origin.mLoot;
		mEvents 	= origin.mEvents;
		mAddVisit 	= origin.mAddVisit;
		mDesc 		= origin.mDesc;
		mState 		= origin.mState;
	}

	public Partner Clone()
	{
		return (Partner)MemberwiseClone();
	}

	public override void Serialize(System.IO.BinaryReader ios)
	{
		base.Serialize(ios);
		// The stream order differs from the declaration order: a byte, an Int16, an Int32, a text,
		// and then a one-byte count of Int32 event values.
		mAddVisit 	= ios.ReadByte();
		mState 		= ios.ReadInt16();
		mLoot 		= ios.ReadInt32();
		mDesc 		= NetUtils.ReadUTF(ios);	
		
		// Allows up to 255 events, and a count of zero gives an empty array rather than null.
		int nCount 	= ios.ReadByte();
		mEvents 	= new int[nCount];
		for (int i = 0; i < nCount; ++i)
		{
			mEvents[i] = ios.ReadInt32();
		}
	}


	public int Loot { get { return mLoot; } }
	public int[] Events { get { return mEvents; } }
	public int AddVisit { get { return mAddVisit; } }
	public string Desc { get { return mDesc; } }
	public int State { get { return mState; } }

}

/// <summary>
/// Holds one companion group record read from a binary table after the base fields: an opening
/// level, an NPC list and a relation list. Copies and clones share both arrays with the original.
/// </summary>
public class PartnerGroup : DescObject {
	private static IPartnerGroupFetcher mFetcher;
	
	public static IPartnerGroupFetcher PartnerGroupFetcher { get{return mFetcher;} set{if (mFetcher==null) mFetcher=value;} }
	
	private int[] mNpcList;
	private int mOpenLevel;	//开放条件
	private int[] mRelation;

	public PartnerGroup()
	{
	}
	
	public PartnerGroup(PartnerGroup origin)
		: base(origin)
	{
		mNpcList	= origin.mNpcList;
		mOpenLevel	= origin.mOpenLevel;
		mRelation	= origin.mRelation;
	}
	
	public PartnerGroup Clone()
	{
		return (PartnerGroup)MemberwiseClone();
	}

	public override void Serialize(System.IO.BinaryReader ios)
	{
		base.Serialize(ios);
		// The value is stored as 16 bits and widened to int, so it lies between -32768 and 32767.
		mOpenLevel = ios.ReadInt16();
		// Each list is a one-byte count followed by that many Int32 values, and a count of 0 gives
		// an empty array.
		int nCount = ios.ReadByte();
		mNpcList = new int[nCount];
		for (int i = 0; i < nCount; ++i) {
			mNpcList[i] = ios.ReadInt32();
		}
		nCount = ios.ReadByte();
		mRelation = new int[nCount];
		for (int i = 0; i < nCount; ++i)	{
			mRelation[i] = ios.ReadInt32();
		}
	}
	
	public int[] NpcList 	{ get{return mNpcList;} }
    public int OpenLevel    { get{return mOpenLevel;} }
	public int[] Relation 	{ get{return mRelation;} }
}

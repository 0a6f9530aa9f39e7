/// <summary>
/// Holds one level-up requirement record read from a binary table after the base DescObject fields,
/// with read-only properties. The static fetcher is shared by all records and ignores any
/// assignment after the first non-null one.
/// </summary>
public class NimbusLevelUp : DescObject {
	private static INimbusLevelUpFetcher mFetcher;
	
	public static INimbusLevelUpFetcher NimbusLevelUpFetcher { get{return mFetcher;} set{if (mFetcher==null) mFetcher=value;} }
	
	private short mLevel;
	private short mLevelLimit;
	private int mNimbus;
	private int mPotential;
	
	public NimbusLevelUp()
	{
	}
	
	public NimbusLevelUp(NimbusLevelUp origin)
		: base(origin)
	{
		mLevel = origin.mLevel;
		mLevelLimit = origin.mLevelLimit;
		mNimbus = origin.mNimbus;
		mPotential = origin.mPotential;
	}
	
	public NimbusLevelUp Clone()
	{
		return (NimbusLevelUp)MemberwiseClone();
	}

	public override void Serialize(System.IO.BinaryReader ios)
	{
		base.Serialize(ios);
		// The stream holds two 16-bit values and then two 32-bit values, 12 bytes in all, and
		// reordering these reads would misalign every later field.
		mLevel = ios.ReadInt16();
		mLevelLimit = ios.ReadInt16();
		mNimbus = ios.ReadInt32();
		mPotential = ios.ReadInt32();
	}
	
	public short Level			{ get { return mLevel; } }
	public short LevelLimit		{ get { return mLevelLimit; } }
	public int Nimbus			{ get { return mNimbus; } }
	public int Potential		{ get { return mPotential; } }
}

/// <summary>
/// Holds one aura limit record with three lists: limit values, linked spell entries and description
/// texts. Serialize reads each list from the binary table as a one-byte count followed by that many
/// entries. Copies and clones share these arrays with the original.
/// </summary>
public class NimbusWorm : DescObject {
	private static INimbusWormFetcher mFetcher;
	
	public static INimbusWormFetcher NimbusWormFetcher { get{return mFetcher;} set{if (mFetcher==null) mFetcher=value;} }
	
	/// <summary>
	/// Empty arrays keep the properties non-null on a record that Serialize has not filled.
	/// </summary>
	private int[] mNimbusLimit = new int[0];
	private int[] mBookSpell = new int[0];
	private string[] mDesc = new string[0];
	
	public NimbusWorm()
	{
	}
	
	public NimbusWorm(NimbusWorm origin)
		: base(origin)
	{
		mNimbusLimit = origin.mNimbusLimit;
		mBookSpell = origin.mBookSpell;
		mDesc = origin.mDesc;
	}
	
	public NimbusWorm Clone()
	{
		return (NimbusWorm)MemberwiseClone();
	}

	public override void Serialize(System.IO.BinaryReader ios)
	{
		base.Serialize(ios);
		int nCount;
		// Each count is one byte, so a list holds 0 to 255 entries, and a count of 2 is followed
		// by 8 bytes of Int32 values.
		nCount = ios.ReadByte();
		mNimbusLimit = new int[nCount];
		for (int i = 0; i < nCount; ++i) {
			mNimbusLimit[i] = ios.ReadInt32();
		}
		nCount = ios.ReadByte();
		mBookSpell = new int[nCount];
		for (int i = 0; i < nCount; ++i) {
			mBookSpell[i] = ios.ReadInt32();
		}
		nCount = ios.ReadByte();
		mDesc = new string[nCount];
		for (int i = 0; i < nCount; ++i) {
			mDesc[i] = NetUtils.ReadUTF(ios);
		}
	}
	
	public int[] NimbusLimit				{ get { return mNimbusLimit; } }
	public int[] BookSpell					{ get { return mBookSpell; } }
	public string[] Desc					{ get { return mDesc; } }
}

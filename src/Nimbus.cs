/// <summary>
/// Holds one aura record read from a binary table. Serialize reads the base DescObject fields
/// first, then a type byte, a bonus type byte and a 32-bit bonus value. All records share the
/// static fetcher, which keeps its first non-null value.
/// </summary>
public class Nimbus : DescObject {
	private static INimbusFetcher mFetcher;
	
	public static INimbusFetcher NimbusFetcher { get{return mFetcher;} set{if (mFetcher==null) mFetcher=value;} }
	
	private NimbusType mType;
	private PromType mPromType;
	private int mPromValue;
	
	public Nimbus()
	{
	}
	
	public Nimbus(Nimbus origin)
		: base(origin)
	{
		mType = origin.mType;
		mPromType = origin.mPromType;
		mPromValue = origin.mPromValue;
	}
	
	public Nimbus Clone()
	{
		return (Nimbus)MemberwiseClone();
	}

	public override void Serialize(System.IO.BinaryReader ios)
	{
		base.Serialize(ios);
		mType = (NimbusType)ios.ReadByte();
		mPromType = (PromType)ios.ReadByte();
		mPromValue = ios.ReadInt32();
	}
	
	public NimbusType Type { get { return mType; } }
	public PromType PromType { get { return mPromType; } }
	public int PromValue { get { return mPromValue; } }
}

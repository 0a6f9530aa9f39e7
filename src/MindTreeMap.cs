/*
 * The mind tree of one map (keyed by MapData.MapId): its nodes as three lists paired by position,
 * the kind of each node, the index of its parent node (-1 for a root) and its parameters, written
 * as one text with the values separated by '|'. MindTreeMapCtrl builds the tree it walks from these.
 */
using System.IO;

public class MindTreeMap : DescObject
{
    private static IMindTreeMapFetcher mFetcher;
    private MindTreeNodeType[] mNodeType = new MindTreeNodeType[0];
    private int[] mNodeParent = new int[0];
    private string[] mNodeParam = new string[0];

    public MindTreeMap()
    {
    }

    public MindTreeMap(MindTreeMap origin)
        : base(origin)
    {
        mNodeType = origin.mNodeType;
        mNodeParent = origin.mNodeParent;
        mNodeParam = origin.mNodeParam;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IMindTreeMapFetcher MindTreeMapFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the node kinds (16-bit count, bytes), parents (16-bit count, 16-bit)
    /// and parameter texts (16-bit count, strings).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        int size = ios.ReadInt16();
        mNodeType = new MindTreeNodeType[size];
        for (int i = 0; i < size; i++)
        {
            mNodeType[i] = (MindTreeNodeType)ios.ReadByte();
        }
        size = ios.ReadInt16();
        mNodeParent = new int[size];
        for (int i = 0; i < size; i++)
        {
            mNodeParent[i] = ios.ReadInt16();
        }
        size = ios.ReadInt16();
        mNodeParam = new string[size];
        for (int i = 0; i < size; i++)
        {
            mNodeParam[i] = NetUtils.ReadUTF(ios);
        }
    }

    public MindTreeNodeType[] NodeType { get { return mNodeType; } }
    public int[] NodeParent { get { return mNodeParent; } }
    public string[] NodeParam { get { return mNodeParam; } }
}

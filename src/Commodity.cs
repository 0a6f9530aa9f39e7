/*
 * One shop or exchange good (商品). The price is a list of costs paired by position: SellType says
 * whether a cost is money or an item, SellId which money (a GamePlayer.WealthType number) or which
 * item, Number how many. ComId is the loot the buyer gets.
 */
using System.IO;

public class Commodity : DescObject
{
    private static ICommodityFetcher mFetcher;
    private int mComId;     // 获得的掉落
    private Loot.LootType[] mSellType = new Loot.LootType[0];
    private int[] mSellId = new int[0];
    private int[] mNumber = new int[0];

    public Commodity()
    {
    }

    public Commodity(Commodity origin)
        : base(origin)
    {
        mComId = origin.mComId;
        mSellType = origin.mSellType;
        mSellId = origin.mSellId;
        mNumber = origin.mNumber;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static ICommodityFetcher CommodityFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the loot int32, then the cost kinds (one-byte count, bytes), ids and
    /// amounts (each one-byte count, int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mComId = ios.ReadInt32();
        int size = ios.ReadByte();
        mSellType = new Loot.LootType[size];
        for (int i = 0; i < size; i++)
        {
            mSellType[i] = (Loot.LootType)ios.ReadByte();
        }
        size = ios.ReadByte();
        mSellId = new int[size];
        for (int i = 0; i < size; i++)
        {
            mSellId[i] = ios.ReadInt32();
        }
        size = ios.ReadByte();
        mNumber = new int[size];
        for (int i = 0; i < size; i++)
        {
            mNumber[i] = ios.ReadInt32();
        }
    }

    /// <summary>
    /// The money of the cost at index, read from its SellId; Gold when index is past the list.
    /// </summary>
    public GamePlayer.WealthType GetCostType(int index)
    {
        return index >= 0 && index < mSellId.Length ? (GamePlayer.WealthType)mSellId[index] : GamePlayer.WealthType.Gold;
    }

    /// <summary>
    /// The amount of the cost at index; 0 when index is past the list.
    /// </summary>
    public int GetCostNum(int index)
    {
        return index >= 0 && index < mNumber.Length ? mNumber[index] : 0;
    }

    public int ComId { get { return mComId; } }
    public Loot.LootType[] SellType { get { return mSellType; } }
    public int[] SellId { get { return mSellId; } }
    public int[] Number { get { return mNumber; } }
}

/*
 * One shop: the goods it sells, as Commodity ids in display order.
 */
using System.IO;

public class Shop : DescObject
{
    private static IShopFetcher mFetcher;
    private int[] mCommodity = new int[0];

    public Shop()
    {
    }

    public Shop(Shop origin)
        : base(origin)
    {
        mCommodity = origin.mCommodity;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IShopFetcher ShopFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the goods, a one-byte count and int32 ids.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        int size = ios.ReadByte();
        mCommodity = new int[size];
        for (int i = 0; i < size; i++)
        {
            mCommodity[i] = ios.ReadInt32();
        }
    }

    public int[] Commodity { get { return mCommodity; } }
}

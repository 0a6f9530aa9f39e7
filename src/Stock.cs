/*
 * Describes a stock item whose data comes entirely from the base DescObject deserializer, and
 * holds one shared IStockFetcher for lookups that can be set only once, since later assignments
 * are ignored while one is stored.
 */
using System;
using System.IO;

public class Stock : DescObject
{
    public Stock(Stock origin)
        : base(origin)
    {
    }

    private static IStockFetcher mFetcher;

    public static IStockFetcher StockFetcher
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

    public Stock Clone()
    {
        return (Stock)MemberwiseClone();
    }

    public int mOwnNum;
    private string mIcon = String.Empty;
    private string mDesc = String.Empty;

    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
    }
}

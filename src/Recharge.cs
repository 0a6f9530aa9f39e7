/*
 * Holds one purchasable recharge entry read from binary data: its type, sort order, channel,
 * price, diamond amounts, two loot values, icon and store product ID. Serialize fills the fields
 * after the base reader has run, and read-only properties expose them. One static fetcher,
 * accepted only once, is shared by all instances and backs GetProduceIDList, which gathers the
 * product ID of every normal entry and then the monthly one.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class Recharge : DescObject
{
    public enum RechargeType
    {
        None = 0,
        Normal = 1,
        Month = 2
    }

    /// <summary>
    /// Shared by every Recharge; only the first non-null assignment is kept and later ones are
    /// ignored.
    /// </summary>
    private static IRechargeFetcher mFetcher = null;

    private int mChannel = 0;
    private int mPrice = 0;
    private string mIcon;
    private RechargeType mType = RechargeType.None;
    private string mProductID;
    private int mDiamond = 0;
    private int mDiamondAdd = 0;
    private int mDiamondDouble = 0;
    private int mOrder = 0;
    private int mFirstLoot = 0;
    private int mCommonLoot = 0;

    public Recharge()
    {
    }


    /// <summary>
    /// Copies each field declared here after the base copy; these are value types or strings, so
    /// the copy does not change when origin does.
    /// </summary>
    public Recharge(Recharge origin)
        : base(origin)
    {
        this.mChannel = origin.mChannel;
        this.mPrice = origin.mPrice;
        this.mIcon = origin.mIcon;
        this.mType = origin.mType;
        this.mProductID = origin.mProductID;
        this.mDiamond = origin.mDiamond;
        this.mDiamondAdd = origin.mDiamondAdd;
        this.mDiamondDouble = origin.mDiamondDouble;
        this.mOrder = origin.mOrder;
        this.mFirstLoot = origin.mFirstLoot;
        this.mCommonLoot = origin.mCommonLoot;                
    }

    public static IRechargeFetcher RechargeFetcher
    {
        get
        {
            return mFetcher;
        }
        set
        {
            // Assigning null while the fetcher is unset leaves it unset, so a later non-null value
            // still takes effect.
            if (mFetcher == null)
            {
                mFetcher = value;
            }
        }
    }

    public Recharge Clone()
    {
        return MemberwiseClone() as Recharge;
    }

    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        // The read order must match the record layout exactly; type and order take one byte each,
        // and a type byte outside 0 to 2 still casts to an unnamed enum value.
        mType = (RechargeType)ios.ReadByte();
        mOrder = ios.ReadByte();

        mChannel = ios.ReadByte();
        // Price is a signed 16-bit value, so it ranges from -32768 to 32767.
        mPrice = ios.ReadInt16();

        mDiamond = ios.ReadInt32();
        mDiamondAdd = ios.ReadInt32();
        mDiamondDouble = ios.ReadInt32();
        mFirstLoot = ios.ReadInt32();
        mCommonLoot = ios.ReadInt32();

        mIcon = NetUtils.ReadUTF(ios);
        mProductID = NetUtils.ReadUTF(ios);        
    }

    public int Channel
    {
        get
        {
            return mChannel;
        }
    }

    public int Price
    {
        get
        {
            return mPrice;
        }
    }

    public string Icon
    {
        get
        {
            return mIcon;
        }
    }

    public RechargeType Type
    {
        get
        {
            return mType;
        }
    }

    public string ProductID
    {
        get
        {
            return mProductID;
        }
    }

    public int Diamond
    {
        get
        {
            return mDiamond;
        }
    }

    public int DiamondAdd
    {
        get
        {
            return mDiamondAdd;
        }
    }

    public int DiamondDouble
    {
        get
        {
            return mDiamondDouble;
        }
    }

    public int Order
    {
        get
        {
            return mOrder;
        }
    }

    public int FirstLoot
    {
        get
        {
            return mFirstLoot;
        }
    }

    public int CommonLoot
    {
        get
        {
            return mCommonLoot;
        }
    }

    ///<获取充值配置中产品的Id号>
    public static List<string> GetProduceIDList(int platform)
    {
        List<Recharge> info = mFetcher.GetRechargesByCopy();
        List<string> list = new List<string>();
        for (int i = 0; i < info.Count; ++i)
        {
            list.Add(info[i].ProductID);
        }
        // The monthly ID is appended last, so three normal entries give four IDs with the monthly
        // one at index 3; if the fetcher was never set, the first fetcher call throws.
        list.Add(RechargeFetcher.GetMonthRechargeByCopy().ProductID);
        return list;
    }
}

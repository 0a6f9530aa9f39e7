/*
 * One inventory item (道具): its quality, what it does when used (a pill for retreat or for
 * meditation, with its effect values), the hero levels it can be used at and its selling price.
 * CurNum is how many the player holds, set on a copy from the player's inventory.
 */
using System.Collections.Generic;
using System.IO;

public class Item : DescObject
{
    public enum ItemEffectType
    {
        None,
        Retreat,    // 闭关丹药: EffectMisc {境界, 成功率加成(万分比)}
        Zazen,      // 打坐丹药: EffectMisc {收益加成(万分比)}
    }

    private static IItemFetcher mFetcher;
    private ItemEffectType mEffectType;
    private int mQuality;
    private int mMinUseLevel;
    private int mMaxUseLevel;
    private int mSellPrice;
    private int[] mEffectMisc = new int[0];

    public int CurNum;

    public Item()
    {
    }

    public Item(Item origin)
        : base(origin)
    {
        mEffectType = origin.mEffectType;
        mQuality = origin.mQuality;
        mMinUseLevel = origin.mMinUseLevel;
        mMaxUseLevel = origin.mMaxUseLevel;
        mSellPrice = origin.mSellPrice;
        mEffectMisc = origin.mEffectMisc;
        CurNum = origin.CurNum;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IItemFetcher ItemFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: effect type and quality bytes, the use levels 16-bit, the selling
    /// price int32, and the effect values (one-byte count, int32).
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mEffectType = (ItemEffectType)ios.ReadByte();
        mQuality = ios.ReadByte();
        mMinUseLevel = ios.ReadInt16();
        mMaxUseLevel = ios.ReadInt16();
        mSellPrice = ios.ReadInt32();
        int size = ios.ReadByte();
        mEffectMisc = new int[size];
        for (int i = 0; i < size; i++)
        {
            mEffectMisc[i] = ios.ReadInt32();
        }
    }

    /// <summary>
    /// Copies of every item with the given effect, in table order.
    /// </summary>
    public static List<Item> GetEffectItemsAll(ItemEffectType type)
    {
        List<Item> result = new List<Item>();
        if (mFetcher == null)
        {
            return result;
        }
        List<Item> all = mFetcher.GetItemsAll();
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].mEffectType == type)
            {
                result.Add(new Item(all[i]));
            }
        }
        return result;
    }

    /// <summary>
    /// The item's name in its quality colour; empty when idx has no row.
    /// </summary>
    public static string GetColorName(int idx)
    {
        Item item = mFetcher == null ? null : mFetcher.GetItemByCopy(idx);
        return item != null ? TUtility.GetTextByQuality(item.Name, item.mQuality) : string.Empty;
    }

    public ItemEffectType EffectType { get { return mEffectType; } }
    public int MinUseLevel { get { return mMinUseLevel; } }
    public int MaxUseLevel { get { return mMaxUseLevel; } }
    public int SellPrice { get { return mSellPrice; } }
    public int[] EffectMisc { get { return mEffectMisc; } }
}

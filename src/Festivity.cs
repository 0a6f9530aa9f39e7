/*
 * One festival (节日活动): the sub-events (SubFestivity ids) it runs, in tab order.
 */
using System.Collections.Generic;
using System.IO;

public class Festivity : DescObject
{
    private static IFestivityFetcher mFetcher;
    private int[] mSubFestivity = new int[0];

    public Festivity()
    {
    }

    public Festivity(Festivity origin)
        : base(origin)
    {
        mSubFestivity = origin.mSubFestivity;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IFestivityFetcher FestivityFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the sub-events, a one-byte count and int32 ids.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        int size = ios.ReadByte();
        mSubFestivity = new int[size];
        for (int i = 0; i < size; i++)
        {
            mSubFestivity[i] = ios.ReadInt32();
        }
    }

    /// <summary>
    /// Copies of this festival's sub-events, in order; an id with no row is left out.
    /// </summary>
    public List<SubFestivity> GetSubFestivityList()
    {
        List<SubFestivity> list = new List<SubFestivity>();
        for (int i = 0; i < mSubFestivity.Length && SubFestivity.SubFestivityFetcher != null; i++)
        {
            SubFestivity sub = SubFestivity.SubFestivityFetcher.GetSubFestivityByCopy(mSubFestivity[i]);
            if (sub != null)
            {
                list.Add(sub);
            }
        }
        return list;
    }
}
